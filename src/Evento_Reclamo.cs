/*
 * Groups an Encabezado_Reclamo, an Informacion_Documento_Referencia and a Quien_Recibio_Documento
 * record.
 */
namespace belritro
{
	class Evento_Reclamo
	{
		public Encabezado_Reclamo encabezado { get; set; }
		public Informacion_Documento_Referencia informacion_documento_referencia { get; set; }
		public Quien_Recibio_Documento quien_recibio_documento { get; set; }
	}
}
