/*
 * Keeps only version and identificador_transmision from Generalidades, dropping every rg_ field
 * and notificacion.
 */
namespace belritro
{
    class GeneralidadesSinpdf
    {
        public int version { get; set; }
        public string identificador_transmision { get; set; }
    }
}
