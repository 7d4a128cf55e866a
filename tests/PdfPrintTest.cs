/*
 * Checks pdfprint's line breaking and alignment through the texts and positions the Canvas
 * records.
 */
using Android.Graphics;
using Xunit;

namespace BrileNex.Tests
{
    // The stand-in Paint measures half the text size a character: 5 at size 10.
    public class PdfPrintTest
    {
        [Fact]
        public void PaginaQuebraEAlinha()
        {
            pdfprint.InitPaints();
            var cv = new Canvas();
            // At 5 per character only 'aa bb ' fits in width 30, so 'cc ' goes to the next line,
            // 12 lower. The 24 returned matches two lines of 12.
            Assert.Equal(24, pdfprint.PrintJust("aa bb cc", cv, 30, 0, 100, pdfprint.R10));
            pdfprint.PrintEsq("aa bb cc", cv, 30, 0, 120, pdfprint.R10);
            pdfprint.PrintDir("abc", cv, 100, 10, 5, pdfprint.R10);
            // 'abc' is 15 wide. Right-aligned in 100 from x 10, it starts at 95; centred, it
            // starts at 10 + 85 / 2 and is drawn at 52.
            pdfprint.PrintMeio("abc", cv, 100, 10, 5, pdfprint.R10);
            pdfprint.PrintDir("aa bb cc", cv, 30, 0, 9, pdfprint.R10);
            Assert.Equal(new[] { "0,100:aa bb ", "0,112:cc ", "0,120:aa bb ", "95,5:abc", "52,5:abc", "0,9:aa bb " }, cv.Desenhado);
            Assert.Equal(270, pdfprint.Centralizar("abc", pdfprint.R10));
            Assert.Equal(540, pdfprint.Direita("abc", pdfprint.R10));
        }
    }
}
