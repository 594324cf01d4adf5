/*
 * Carries one string, cufe, and is referenced from both Evento_Reclamo and evento_acuse_recibo.
 */
namespace belritro
{
	class Informacion_Documento_Referencia
	{
		public string cufe { get; set; }
	}
}
