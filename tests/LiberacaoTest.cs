/*
 * Checks the release flow for units 7 and 8. Requests put straight into the request table reach
 * the app as notifications, are listed on aLiberacao and are marked as released once tapped. Rows
 * with Status below 4 count as pending.
 */
using Android.App;
using MySql.Data.MySqlClient;
using Xunit;

namespace BrileNex.Tests
{
    public class LiberacaoTest
    {
        public LiberacaoTest()
        {
            Program.Configurar();
            // Clears both units' rows so that pending requests from an earlier run are not
            // notified again.
            MySqlHelper.ExecuteNonQuery(publico.ConnectionString, "DELETE FROM request WHERE Unidade IN (7, 8)");
        }

        [Fact]
        public void PedidoPendenteNotificaAbreELibera()
        {
            var id = MySqlHelper.ExecuteScalar(publico.ConnectionString,
                "INSERT INTO request (Unidade, Status, request) VALUES (7, 0, 'Cancelar cupom 15'); SELECT LAST_INSERT_ID()");
            Aparelho.Iniciar("cnpj=7");
            Assert.True(Aparelho.Mostrou("Notificacao: Janus Notificacao: Cancelar cupom 15"));
            Assert.True(Aparelho.Mostrou("Notificacao: Janus Notificacao: <liberacoes><lista><id>" + id));
            Assert.Contains("== aLiberacao\nlista: \n  [0] " + id + " | Cancelar cupom 15\n", Dispositivo.Tela());

            // Tapping the only item removes it from the list and sets its Status to 4, so the
            // central site no longer returns it.
            Assert.DoesNotContain("[0]", Dispositivo.Comando("item lista 0"));
            Assert.True(Aparelho.Mostrou("Toast: Liberado: Cancelar cupom 15"));
            Assert.Equal(4, MySqlHelper.ExecuteScalar(publico.ConnectionString, "SELECT Status FROM request WHERE Id = " + id));
            Dispositivo.Comando("back");
            Assert.Contains("== MainActivity", Dispositivo.Comando("wait 4"));
        }

        [Fact]
        public void MsgReceiverNotificaCadaPedidoUmaVez()
        {
            Aparelho.Iniciar("cnpj=8");
            Dispositivo.Comando("wait 2.5");
            lock (Dispositivo.Ui) Assert.DoesNotContain(Dispositivo.Saida, s => s.StartsWith("Notificacao"));

            MySqlHelper.ExecuteNonQuery(publico.ConnectionString,
                "INSERT INTO request (Unidade, Status, request) VALUES (8, 0, 'Pedido A'), (8, 0, 'Pedido B')");
            Assert.True(Aparelho.Mostrou("Notificacao: Janus Notificacao: Pedido B"));
            Dispositivo.Comando("wait 4.5");
            // After several more seconds of polling, Pedido A must still have been notified
            // exactly once.
            lock (Dispositivo.Ui) Assert.Single(Dispositivo.Saida, s => s == "Notificacao: Janus Notificacao: Pedido A");
        }

        [Fact]
        public void ErroDoSiteCentralEmToast()
        {
            Aparelho.Iniciar("cnpj=8");
            // A unit value with '&' must make the central site answer with an <erro> element,
            // which the app shows as a toast.
            publico.unidade = "8&";
            Assert.True(Aparelho.Mostrou("Toast: <erro>"));
        }
    }
}
