/*
 * Batch settings: an int version, a transmission id, the rg_tipo and rg_base_64 strings, two
 * Rg_coordenadas values (rg_px_qr, rg_px_cufe) and a Notificacion.
 */
namespace belritro
{
    class Generalidades
    {
        public int version { get; set; }
        public string identificador_transmision { get; set; }       
        public string rg_tipo { get; set; }
        public string rg_base_64 { get; set; }
        public Rg_coordenadas rg_px_qr { get; set; }
        public Rg_coordenadas rg_px_cufe { get; set; }
        public Notificacion notificacion { get; set; }
    }
}
