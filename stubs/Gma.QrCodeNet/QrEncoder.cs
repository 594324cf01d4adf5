// Stand-in for the Gma.QrCodeNet library, which no registry serves here. It holds only what
// belritro calls (qr): QrEncoder, ErrorCorrectionLevel.H, QrCode.Matrix, GraphicsRenderer,
// FixedModuleSize, QuietZoneModules.Zero and WriteToStream. The encoding is handed on to QRCoder;
// the drawing is done with System.Drawing.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using QRCoder;

namespace Gma.QrCodeNet.Encoding
{
    /// <summary>
    /// Only H is declared in this stub, while the library's enum also has L, M and Q.
    /// </summary>
    public enum ErrorCorrectionLevel
    {
        H
    }

    /// <summary>
    /// The modules of a symbol, without quiet zone: true is a dark module.
    /// </summary>
    public class BitMatrix
    {
        private readonly bool[,] modulos;

        public BitMatrix(bool[,] modulos)
        {
            this.modulos = modulos;
        }

        public int Width
        {
            get { return modulos.GetLength(0); }
        }

        public bool this[int x, int y]
        {
            get { return modulos[x, y]; }
        }
    }

    public class QrCode
    {
        public BitMatrix Matrix { get; set; }
    }

    public class QrEncoder
    {
        private readonly ErrorCorrectionLevel nivel;

        public QrEncoder(ErrorCorrectionLevel nivel)
        {
            // The level is stored but never read, because Encode always asks QRCoder for level H.
            // The library encodes at the level passed in, which here can only be H.
            this.nivel = nivel;
        }

        public QrCode Encode(string contenido)
        {
            using (var generador = new QRCodeGenerator())
            using (QRCodeData datos = generador.CreateQrCode(contenido, QRCodeGenerator.ECCLevel.H))
            {
                // QRCoder surrounds the symbol with its own quiet zone; keep only the symbol.
                int lado = 17 + 4 * datos.Version;
                int margen = (datos.ModuleMatrix.Count - lado) / 2;
                var modulos = new bool[lado, lado];
                for (int y = 0; y < lado; y++)
                    for (int x = 0; x < lado; x++)
                        modulos[x, y] = datos.ModuleMatrix[y + margen][x + margen];
                return new QrCode { Matrix = new BitMatrix(modulos) };
            }
        }
    }
}

namespace Gma.QrCodeNet.Encoding.Windows.Render
{
    /// <summary>
    /// Only Zero is declared in this stub, while the library also offers Two and Four quiet-zone
    /// modules.
    /// </summary>
    public enum QuietZoneModules
    {
        Zero = 0
    }

    public class FixedModuleSize
    {
        public FixedModuleSize(int moduleSize, QuietZoneModules quietZone)
        {
            ModuleSize = moduleSize;
            QuietZone = (int)quietZone;
        }

        internal int ModuleSize { get; private set; }

        internal int QuietZone { get; private set; }
    }

    public class GraphicsRenderer
    {
        private readonly FixedModuleSize tamano;
        private readonly Brush oscuro;
        private readonly Brush claro;

        public GraphicsRenderer(FixedModuleSize tamano, Brush oscuro, Brush claro)
        {
            this.tamano = tamano;
            this.oscuro = oscuro;
            this.claro = claro;
        }

        public void WriteToStream(BitMatrix matrix, ImageFormat formato, Stream stream)
        {
            int modulo = tamano.ModuleSize;
            int lado = (matrix.Width + 2 * tamano.QuietZone) * modulo;
            using (var imagen = new Bitmap(lado, lado))
            {
                using (Graphics g = Graphics.FromImage(imagen))
                {
                    g.FillRectangle(claro, 0, 0, lado, lado);
                    for (int y = 0; y < matrix.Width; y++)
                        for (int x = 0; x < matrix.Width; x++)
                            if (matrix[x, y])
                                g.FillRectangle(oscuro, (x + tamano.QuietZone) * modulo, (y + tamano.QuietZone) * modulo, modulo, modulo);
                }
                imagen.Save(stream, formato);
            }
        }
    }
}
