// Stand-in of the web reference proxy that Visual Studio generates from the central server's
// WSDL (BrileNex.ReqExiste): MainActivity only constructs it.
namespace BrileNex.ReqExiste
{
    public class request_existe_cf
    {
    }
}
