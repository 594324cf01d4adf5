// Stand-in for the commercial Spire.Pdf library, which no registry serves here. It holds only
// what belritro calls (browser): PdfDocument(Stream), SaveToFile(string, FileFormat) and
// FileFormat.PDF. The PDF work is handed on to iTextSharp.LGPLv2.Core.
using System.IO;
using iTextSharp.text.pdf;

namespace Spire.Pdf
{
    public enum FileFormat
    {
        PDF
    }

    public class PdfDocument
    {
        private readonly PdfReader lector;

        /// <summary>
        /// Reads the whole stream at once: the caller may dispose it before saving.
        /// </summary>
        public PdfDocument(Stream stream)
        {
            var copia = new MemoryStream();
            stream.CopyTo(copia);
            lector = new PdfReader(copia.ToArray());
        }

        public void SaveToFile(string archivo, FileFormat formato)
        {
            using (var salida = new FileStream(archivo, FileMode.Create, FileAccess.Write))
            {
                new PdfStamper(lector, salida).Close();
            }
        }
    }
}
