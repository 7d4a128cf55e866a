// As Xamarin.Android generates it from Resources/ (layouts, their ids and the icons).
namespace BrileNex
{
    public partial class Resource
    {
        public partial class Drawable
        {
            public const int icon = 0x7f020000;
        }

        public partial class Mipmap
        {
            public const int icon = 0x7f030000;
        }

        public partial class Layout
        {
            public const int mprincipal = 0x7f040000;
            public const int lrelatorio = 0x7f040001;
            public const int aconfig = 0x7f040002;
            public const int asenha = 0x7f040003;
            public const int adatas = 0x7f040004;
            public const int atrabalho = 0x7f040005;
            public const int aliberacao = 0x7f040006;
        }

        public partial class Id
        {
            public const int tversao = 0x7f050000;
            public const int bConfig = 0x7f050001;
            public const int bSenha = 0x7f050002;
            public const int bDatas = 0x7f050003;
            public const int bVendas = 0x7f050004;
            public const int bRec = 0x7f050005;
            public const int bPag = 0x7f050006;
            public const int bCaixa = 0x7f050007;
            public const int bResult = 0x7f050008;
            public const int bReceber = 0x7f050009;
            public const int bPagar = 0x7f05000a;
            public const int bProdVend = 0x7f05000b;
            public const int bLiberar = 0x7f05000c;
            public const int bSair = 0x7f05000d;
            public const int caampo1 = 0x7f05000e;
            public const int caampo2 = 0x7f05000f;
            public const int ecnpj = 0x7f050010;
            public const int eservidor = 0x7f050011;
            public const int eexterno = 0x7f050012;
            public const int eesquema = 0x7f050013;
            public const int esenha = 0x7f050014;
            public const int bOk = 0x7f050015;
            public const int edatai = 0x7f050016;
            public const int edataf = 0x7f050017;
            public const int ttitulo = 0x7f050018;
            public const int lista = 0x7f050019;
        }
    }
}
