using Xunit;

namespace BrileNex.Tests
{
    public class ApiGatewayTest
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this resets servidor and nomebd after a
        /// test that changed them, such as the one that points at naoexiste.
        /// </summary>
        public ApiGatewayTest()
        {
            Program.Configurar();
            ApiGateway.servidor = "127.0.0.1";
            ApiGateway.nomebd = "loja";
        }

        [Fact]
        public void ExecutaLeEFazTransacaoNoServidor()
        {
            Assert.True(ApiGateway.VerificarServico());
            Assert.True(ApiGateway.AcessarApi("{ \"tipo\" : \"CONECTADO\", \"comando\" : \"\", \"nomebd\" : \"loja\" }", 0).Result);
            Assert.Equal("CONECTADO", ApiGateway.dados.StatusMessage);
            Assert.True(ApiGateway.ExecutarApi("DELETE FROM caixa; INSERT INTO caixa (data, historico, valor) VALUES ('2026-01-02', 'troco', 50)"));
            var t = ApiGateway.LerApi("SELECT historico, valor FROM caixa");
            Assert.Equal("troco", t.Rows[0]["historico"]);
            Assert.Equal(50m, t.Rows[0]["valor"]);

            Assert.True(ApiGateway.TransacaoApi("INSERT INTO caixa (data, historico, valor) VALUES ('2026-01-02', 'a', 1);" +
                " INSERT INTO caixa (data, historico, valor) VALUES ('2026-01-02', 'b', 2)"));
            // The second INSERT fails on the missing table, so the whole transaction is rolled
            // back. 'c' is not kept, and the count stays at 3: the 'troco' row plus 'a' and 'b'.
            Assert.False(ApiGateway.TransacaoApi("INSERT INTO caixa (data, historico, valor) VALUES ('2026-01-02', 'c', 3);" +
                " INSERT INTO nada VALUES (1)"));
            Assert.Contains("nada", ApiGateway.erro);
            Assert.Equal(3, ApiGateway.LerApi("SELECT * FROM caixa").Rows.Count);

            // The test expects false because the reply only comes after the 11 s sleep. The INSERT
            // that ran before the sleep is still kept, which gives exactly one 'lento' row.
            Assert.False(ApiGateway.ExecutarApi("INSERT INTO caixa (data, historico, valor) VALUES ('2026-01-02', 'lento', 4); DO SLEEP(11)"));
            Assert.Single(ApiGateway.LerApi("SELECT * FROM caixa WHERE historico = 'lento'").Rows);
        }

        [Fact]
        public void ErrosDoServidorVoltamEmErro()
        {
            Assert.Null(ApiGateway.LerApi("SELECT * FROM nada"));
            Assert.Contains("nada", ApiGateway.erro);
            ApiGateway.nomebd = "naoexiste";
            Assert.False(ApiGateway.VerificarServico());
            Assert.Contains("naoexiste", ApiGateway.erro);
        }

        [Fact]
        public void PegarIPServidorPorRamo()
        {
            ApiGateway.eexterno = true;
            ApiGateway.sexterno = "externo.example";
            Assert.Equal("externo.example", ApiGateway.PegarIPServidor());
            ApiGateway.eexterno = false;
            ApiGateway.unidade = "";
            Assert.Equal("127.0.0.1", ApiGateway.PegarIPServidor());
            ApiGateway.unidade = "1";
            ApiGateway.servidor = "";
            Assert.Equal("127.0.0.1", ApiGateway.PegarIPServidor());
            ApiGateway.unidade = "99";
            // Unit 99 has no address, so the result is empty and erro names the code.
            Assert.Equal("", ApiGateway.PegarIPServidor());
            Assert.Contains("99", ApiGateway.erro);
        }
    }
}
