/*
 * Checks the report period form and the eight reports read from the loja database for that period,
 * as the list lines the screen shows. The constructor sets the invariant culture on the test
 * thread, and the expected amounts are written with a dot for decimals.
 */
using System;
using System.Globalization;
using System.Threading;
using Android.App;
using MySql.Data.MySqlClient;
using Xunit;

namespace BrileNex.Tests
{
    public class RelatorioTest
    {
        public RelatorioTest()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void PeriodoSalvoEDataInvalidaRecusada()
        {
            Aparelho.Iniciar("cnpj=1", "datai=2020-01-01");
            var hoje = DateTime.Today.ToString("yyyy-MM-dd");
            // The saved datai of 2020 is not what the form shows: it opens on today's date.
            Assert.Contains("edatai: " + hoje, Dispositivo.Comando("tap bDatas"));
            Dispositivo.Comando("type edatai 2026-13-01");
            // Month 13 is refused with a dialog, which ok closes before a valid date is typed.
            Assert.Contains("[dialogo] AVISO!! Data inválida", Dispositivo.Comando("tap bOk"));
            Dispositivo.Comando("ok");
            Dispositivo.Comando("type edatai 2026-03-01");
            Assert.Contains("== MainActivity", Dispositivo.Comando("tap bOk"));
            Assert.Contains("edatai: 2026-03-01\nedataf: " + hoje, Dispositivo.Comando("tap bDatas"));
        }

        [Fact]
        public void OitoRelatoriosDoPeriodo()
        {
            Aparelho.Iniciar("cnpj=1", "servidor=127.0.0.1", "esquema=loja");
            MySqlHelper.ExecuteNonQuery(publico.ConnectionString, "USE loja; DELETE FROM vendas; DELETE FROM itens; DELETE FROM contas; DELETE FROM caixa;" +
                " INSERT INTO vendas VALUES (1, '2026-03-01', 100), (2, '2026-03-01', 50), (3, '2026-03-02', 30), (4, '2026-04-01', 999);" +
                " INSERT INTO itens (venda, produto, quantidade, total) VALUES (1, 'Arroz', 2, 20), (2, 'Arroz', 1, 10), (2, 'Feijao', 3, 30), (4, 'Arroz', 9, 90);" +
                " INSERT INTO contas (tipo, descricao, vencimento, valor, pagamento) VALUES ('R', 'Cliente A', '2026-03-05', 40, '2026-03-06')," +
                " ('R', 'Cliente B', '2026-03-10', 25, NULL), ('P', 'Fornecedor', '2026-03-03', 60, '2026-03-04'), ('P', 'Aluguel', '2026-03-20', 70, NULL)," +
                " ('R', 'Fora', '2026-04-10', 5, '2026-04-10'), ('P', 'Pago fora', '2026-03-15', 8, '2026-04-02');" +
                " INSERT INTO caixa (data, historico, valor) VALUES ('2026-03-01', 'Abertura', 20), ('2026-03-02', 'Sangria', -10), ('2026-04-01', 'Fora', 1);");
            Dispositivo.Comando("tap bDatas");
            Dispositivo.Comando("type edatai 2026-03-01");
            Dispositivo.Comando("type edataf 2026-03-31");
            Dispositivo.Comando("tap bOk");

            // Only March rows count. Vendas sums per day: 100 + 50 = 150 on the 1st. Arroz adds 2
            // + 1 = 3, leaving out April's sale 4. Paid accounts go by payment date, so 'Pago
            // fora', paid in April, is in neither bPag nor bPagar. bResult takes 150 + 30 = 180 of
            // sales, plus 40 received, minus 60 paid, giving 160.
            var esperado = new[]
            {
                "bVendas", "  [0] 01/03/2026 | 150.00\n  [1] 02/03/2026 | 30.00\n",
                "bProdVend", "  [0] Arroz | 3.00\n  [1] Feijao | 3.00\n",
                "bRec", "  [0] Cliente A | 40.00\n",
                "bPag", "  [0] Fornecedor | 60.00\n",
                "bReceber", "  [0] Cliente B | 25.00\n",
                "bPagar", "  [0] Aluguel | 70.00\n",
                "bCaixa", "  [0] Abertura | 20.00\n  [1] Sangria | -10.00\n",
                "bResult", "  [0] Vendas | 180.00\n  [1] Recebimentos | 40.00\n  [2] Pagamentos | 60.00\n  [3] Resultado | 160.00\n",
            };
            for (int i = 0; i < esperado.Length; i += 2)
            {
                var tela = Dispositivo.Comando("tap " + esperado[i]);
                Assert.EndsWith("lista: \n" + esperado[i + 1], tela);
                Assert.Contains("2026-03-01 a 2026-03-31", tela);
                Dispositivo.Comando("back");
            }
        }

        [Fact]
        public void ServidorInalcancavelMostraErro()
        {
            Aparelho.Iniciar("cnpj=1", "servidor=127.0.0.2", "esquema=loja");
            Assert.Contains("[dialogo] AVISO!! Importar Alternativas: Erro api", Dispositivo.Comando("tap bVendas"));
        }
    }
}
