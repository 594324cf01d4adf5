/*
 * Has every Generalidades field plus an int tipo_ambiente_dian and an Integrador; this type is
 * public, while Generalidades is internal.
 */
namespace belritro
{
	public class Generalidadesvp
	{
		public int tipo_ambiente_dian { get; set; }
		public int version { get; set; }
		public string identificador_transmision { get; set; }
		public string rg_tipo { get; set; }
		public string rg_base_64 { get; set; }
		public Rg_coordenadas rg_px_qr { get; set; }
		public Rg_coordenadas rg_px_cufe { get; set; }
		public Notificacion notificacion { get; set; }
		public Integrador integrador { get; set; }
	}
}
