/*
 * Same shape as Generalidades_Acuserecibo, but with an Integrador_Reclamo instead.
 */
namespace belritro
{
	class Generalidades_Reclamo
	{
		public Integrador_Reclamo integrador { get; set; }
		public int tipo_ambiente_dian { get; set; }
		public string identificador_transmision { get; set; }
	}
}
