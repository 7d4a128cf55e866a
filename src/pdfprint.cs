using System;
using Android.Graphics.Pdf;
using Android.Graphics;

namespace BrileNex
{
    public static class pdfprint
    {
        /// <summary>
        /// These paints are static and mutable, so a change made by any caller affects all later
        /// drawing.
        /// </summary>
        public static Paint N12 = new Android.Graphics.Paint();
        public static Paint N10 = new Android.Graphics.Paint();
        public static Paint N8 = new Android.Graphics.Paint();
        public static Paint N7 = new Android.Graphics.Paint();

        public static Paint R12 = new Android.Graphics.Paint();
        public static Paint R10 = new Android.Graphics.Paint();
        public static Paint R8 = new Android.Graphics.Paint();
        public static Paint R7 = new Android.Graphics.Paint();

        public static void InitPaints()
        {
            N12.Color = Android.Graphics.Color.Black;
            N12.TextSize = 12;
            N12.SetTypeface(Android.Graphics.Typeface.DefaultBold);
            N10.Color = Android.Graphics.Color.Black;
            N10.TextSize = 10;
            N10.SetTypeface(Android.Graphics.Typeface.DefaultBold);
            N8.Color = Android.Graphics.Color.Black;
            N8.TextSize = 8;
            N8.SetTypeface(Android.Graphics.Typeface.DefaultBold);
            N7.Color = Android.Graphics.Color.Black;
            N7.TextSize = 7;
            N7.SetTypeface(Android.Graphics.Typeface.DefaultBold);

            R12.Color = Android.Graphics.Color.Black;
            R12.TextSize = 12;
            R12.SetTypeface(Android.Graphics.Typeface.Default);
            R10.Color = Android.Graphics.Color.Black;
            R10.TextSize = 10;
            R10.SetTypeface(Android.Graphics.Typeface.Default);
            R8.Color = Android.Graphics.Color.Black;
            R8.TextSize = 8;
            R8.SetTypeface(Android.Graphics.Typeface.Default);
            R7.Color = Android.Graphics.Color.Black;
            R7.TextSize = 7;
            R7.SetTypeface(Android.Graphics.Typeface.Default);
        }
        /// <summary>
        /// Draws at x as many leading words as fit largura, counting the space after each word. The
        /// first word that overflows, and every word after it, is dropped. If the first word alone
        /// is too wide, an empty string is drawn. Any exception, such as a null texto, is
        /// swallowed.
        /// </summary>
        public static void PrintEsq(String texto, Canvas cv, int largura, int x, int y, Paint tinta)
        {
            string[] ListaP;
            int pos = 0;
            int t = 0;
            string linha = "";
            string linha_anterior = "";
            int i = 0;
            try
            {
                ListaP = texto.Split(" ");
                pos = 0;
                while (pos < ListaP.Length)
                {
                    linha += ListaP[pos] + " ";
                    i = TamanhoTxt(linha, tinta);
                    // For example, with largura 100 and words measuring 40 and 70 with their
                    // spaces, the total grows 40 then 110, so only the first word is drawn.
                    if (i > largura)
                    {
                        cv.DrawText(linha_anterior, x, y, tinta);
                        return;
                    }
                    linha_anterior = linha;
                    pos++;
                }
                cv.DrawText(linha_anterior, x, y, tinta);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Measures the whole text first and cuts it to the leading words that fit only when it
        /// overflows. The offset is largura minus the drawn width, so the trailing space kept on
        /// cut lines lies inside the right edge.
        /// </summary>
        public static void PrintDir(String texto, Canvas cv, int largura, int x, int y, Paint tinta)
        {
            string[] ListaP;
            int pos = 0;
            int t = 0;
            string linha = "";
            string linha_anterior = "";
            int i = 0;
            try
            {
                i = TamanhoTxt(texto, tinta);
                if (i > largura)
                {
                    ListaP = texto.Split(" ");
                    pos = 0;
                    while (pos < ListaP.Length)
                    {
                        linha += ListaP[pos] + " ";
                        i = TamanhoTxt(linha, tinta);
                        if (i > largura)
                        {
                            i = TamanhoTxt(linha_anterior, tinta);
                            t = largura - i;
                            cv.DrawText(linha_anterior, x + t, y, tinta);
                            return;
                        }
                        linha_anterior = linha;
                        pos++;
                    }
                    i = TamanhoTxt(linha_anterior, tinta);
                    t = largura - i;
                    cv.DrawText(linha_anterior, x + t, y, tinta);
                }
                else
                {
                    // For example, largura 200 and text 150 wide give t 50, so drawing starts at x
                    // + 50.
                    t = largura - i;
                    cv.DrawText(texto, x + t, y, tinta);
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Centres the text the way PrintDir right-aligns it, but halves the free space. A free
        /// space of 0 or 1 is used as is, and larger values are halved with integer division: for
        /// example, largura 200 and text 151 give t 49, then 24.
        /// </summary>
        public static void PrintMeio(String texto, Canvas cv, int largura, int x, int y, Paint tinta)
        {
            string[] ListaP;
            int pos = 0;
            int t = 0;
            string linha = "";
            string linha_anterior = "";
            int i = 0;
            try
            {
                i = TamanhoTxt(texto, tinta);
                if (i > largura)
                {
                    ListaP = texto.Split(" ");
                    pos = 0;
                    while (pos < ListaP.Length)
                    {
                        linha += ListaP[pos] + " ";
                        i = TamanhoTxt(linha, tinta);
                        if (i > largura)
                        {
                            i = TamanhoTxt(linha_anterior, tinta);
                            t = largura - i;
                            if (t > 1) //Se menor que um, é maior que a largura do cupom (ainda assim, o tamanho da fonte é menor para calculo), portanto, não pode dividir.
                                t = t / 2;
                            cv.DrawText(linha_anterior, x + t, y, tinta);
                            return;
                        }
                        linha_anterior = linha;
                        pos++;
                    }
                    i = TamanhoTxt(linha_anterior, tinta);
                    t = largura - i;
                    if (t > 1) //Se menor que um, é maior que a largura do cupom (ainda assim, o tamanho da fonte é menor para calculo), portanto, não pode dividir.
                        t = t / 2;
                    cv.DrawText(linha_anterior, x + t, y, tinta);
                }
                else
                {
                    t = largura - i;
                    if (t > 1) //Se menor que um, é maior que a largura do cupom (ainda assim, o tamanho da fonte é menor para calculo), portanto, não pode dividir.
                        t = t / 2;
                    cv.DrawText(texto, x + t, y, tinta);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Wraps texto into lines no wider than largura, starting at baseline linha and stepping 12
        /// units per line whatever the paint size. It returns the total height drawn, or 0 on any
        /// exception. A word wider than largura still gets a line of its own; if that word comes
        /// first, an empty line is drawn before it and counted in the height.
        /// </summary>
        public static int PrintJust(String texto, Canvas cv, int largura, int x, int linha, Paint tinta)
        {
            string[] PL;
            int i = 0;
            int yy = 0;
            string linhatxt = "";
            string linhaant = "";
            int tam = 0;
            try
            {
                PL = texto.Split(" ");
                i = 0;

                while (i < PL.Length)
                {
                    linhatxt = linhatxt + PL[i].Trim() + " ";
                    tam = (int)tinta.MeasureText(linhatxt);
                    // For example, with largura 100 and three words each 60 wide with their space:
                    // the second word makes 120, so the first is drawn at linha; the third makes
                    // 120 again, so the second is drawn at linha + 12. The last is drawn at linha
                    // + 24, and 36 is returned.
                    if (tam > largura)
                    {
                        cv.DrawText(linhaant, x, linha + yy, tinta);

                        linhatxt = PL[i].Trim() + " ";

                        yy = yy + 12;
                        linhaant = linhatxt;
                    }
                    else
                    {
                        linhaant = linhatxt;
                    }
                    ++i;
                }
                // Text that is empty or only spaces draws nothing and returns 0, provided a single
                // space fits largura.
                if (linhatxt.Trim() != "")
                {
                    cv.DrawText(linhatxt, x, linha + yy, tinta);
                    yy = yy + 12;
                }
                return yy;

            }
            catch (Exception ex)
            {
                return 0;
            }
        }
        public static int TamanhoTxt(string texto, Paint tinta)
        {
            // Truncates the measured float width toward zero, so every width comparison here uses
            // whole units.
            return (int)tinta.MeasureText(texto);
        }

        /// <summary>
        /// Returns the left offset that centres texto within largura, using 555 when largura is 0,
        /// and returns 0 for text wider than that width. For example, 555 and 155 give (555 - 155)
        /// / 2 = 200.
        /// </summary>
        public static int Centralizar(String texto, Paint tinta, int largura = 0)
        {
            int tam = 0;
            int lar = 0;
            tam = TamanhoTxt(texto, tinta);
            if (largura == 0)
            {
                lar = 555;
            }
            else
            {
                lar = largura;
            }

            if (tam > lar)
            {
                tam = 0;
            }
            else
            {
                tam = ((lar - tam) / 2);

            }
            return tam;
        }

        /// <summary>
        /// Like Centralizar, but returns the whole free space so the text ends flush right; for
        /// example, 555 and 155 give 400.
        /// </summary>
        public static int Direita(String texto, Paint tinta, int largura = 0)
        {
            int tam = 0;
            int lar = 0;
            lar = largura;

            tam = TamanhoTxt(texto, tinta);
            if (lar == 0)
            {
                lar = 555;
            }
            if (tam > lar)
            {
                tam = 0;
            }
            else
            {
                tam = (lar - tam);
            }
            return tam;
        }
    }
}
