/*
 * Without a saved unit code the app opens AConfig first; once cnpj is saved, it shows the menu
 * with its version.
 */
using Android.App;
using Xunit;

namespace BrileNex.Tests
{
    public class MenuTest
    {
        [Fact]
        public void PrimeiroInicioAbreConfigDepoisOMenu()
        {
            Aparelho.Iniciar();
            Assert.IsType<AConfig>(Dispositivo.Topo);

            Aparelho.Iniciar("cnpj=1");
            Assert.Contains("tversao: Versão 1.3", Dispositivo.Tela());
        }
    }
}
