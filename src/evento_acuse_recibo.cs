/*
 * Like Evento_Reclamo minus its Encabezado_Reclamo: a document reference plus a
 * Quien_Recibio_Documento record.
 */
namespace belritro
{
    class evento_acuse_recibo
    {
      public Informacion_Documento_Referencia informacion_documento_referencia { get; set; }
      public Quien_Recibio_Documento quien_recibio_documento { get; set; }

    }
}
