/*
 * Drives the configuration and password screens through Dispositivo commands. It checks what they
 * save in the default shared preferences and what they set in ApiGateway and publico. Each test
 * starts the app through Aparelho.Iniciar with its own saved prefs.
 */
using Android.App;
using Xunit;

namespace BrileNex.Tests
{
    public class ConfigTest
    {
        static string Pref(string chave)
            => Android.Preferences.PreferenceManager.GetDefaultSharedPreferences(null).GetString(chave, null);

        [Fact]
        public void ConfigSalvaEResolveServidorPeloDdns()
        {
            Aparelho.Iniciar();
            foreach (var c in new[] { "type ecnpj 1", "type eservidor antigo", "type eexterno ext.example", "type eesquema loja", "type esenha 123" })
                Dispositivo.Comando(c);
            Assert.Contains("== MainActivity", Dispositivo.Comando("tap bOk"));
            // The typed server 'antigo' is not kept: the saved address is the one the DDNS gives
            // for unit 1.
            Assert.Equal("127.0.0.1", Pref("servidor"));
            Assert.Equal("127.0.0.1", ApiGateway.servidor);
            Assert.Equal("1", publico.unidade);
            Assert.Equal("loja", ApiGateway.nomebd);

            // A fresh start must load the external address back from the saved prefs.
            Dispositivo.Iniciar<MainActivity>();
            Assert.IsType<MainActivity>(Dispositivo.Topo);
            Assert.Equal("ext.example", ApiGateway.sexterno);
        }

        [Fact]
        public void CnpjNaoNumericoRecusado()
        {
            Aparelho.Iniciar();
            Dispositivo.Comando("type ecnpj abc");
            Assert.Contains("[dialogo] AVISO!! Código da unidade deve ser numérico.", Dispositivo.Comando("tap bOk"));
            Dispositivo.Comando("tap bOk");
            Assert.DoesNotContain("[dialogo]", Dispositivo.Comando("ok"));
            Assert.IsType<AConfig>(Dispositivo.Topo);
            Assert.Null(Pref("cnpj"));
        }

        [Fact]
        public void SenhaCertaErradaEBloqueada()
        {
            Aparelho.Iniciar("cnpj=1", "senha=123");
            Dispositivo.Comando("tap bSenha");
            Dispositivo.Comando("type esenha 123");
            Assert.Contains("== MainActivity", Dispositivo.Comando("tap bOk"));
            Assert.Equal("True", Pref("permitido"));

            Dispositivo.Comando("tap bSenha");
            for (int i = 1; i <= 3; i++)
            {
                Dispositivo.Comando("type esenha 9");
                // Each wrong password shows its attempt count in a dialog, which ok dismisses
                // before the next try; the third wrong try sets bloqueado.
                Assert.Contains("tentativa " + i + " de 3", Dispositivo.Comando("tap bOk"));
                Dispositivo.Comando("ok");
            }
            Assert.Equal("True", Pref("bloqueado"));
            Dispositivo.Comando("type esenha 123");
            // Once access is blocked, even the right password is refused and the app stays on
            // ASenha.
            Assert.Contains("Acesso bloqueado", Dispositivo.Comando("tap bOk"));
            Assert.IsType<ASenha>(Dispositivo.Topo);
        }

        [Fact]
        public void LiberarAlternaServidorExternoELocal()
        {
            Aparelho.Iniciar("cnpj=1", "externo=ext.example");
            Assert.Contains("bLiberar: SERVIDOR REMOTO", Dispositivo.Comando("tap bLiberar"));
            Assert.Equal("ext.example", ApiGateway.servidor);
            Assert.Contains("bLiberar: SERVIDOR LOCAL", Dispositivo.Comando("tap bLiberar"));
            Assert.Equal("127.0.0.1", ApiGateway.servidor);
        }
    }
}
