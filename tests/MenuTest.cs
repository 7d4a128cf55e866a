using System.IO;
using Android.App;
using Xunit;

namespace BrileNex.Tests
{
    public class MenuTest
    {
        [Fact]
        public void PrimeiroInicioAbreConfigDepoisOMenu()
        {
            File.Delete(Dispositivo.ArquivoPreferencias);
            Dispositivo.Iniciar<MainActivity>();
            Assert.IsType<AConfig>(Dispositivo.Topo);

            File.WriteAllText(Dispositivo.ArquivoPreferencias, "cnpj=1\n");
            Dispositivo.Iniciar<MainActivity>();
            Assert.Contains("tversao: Versão 1.3", Dispositivo.Tela());
        }
    }
}
