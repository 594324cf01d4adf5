/*
 * References another document by number, date and type, all as strings.
 */
namespace belritro
{
	public class Documento_Referencia
	{
		public string numero_documento { get; set; }
		public string fecha { get; set; }
		public string tipo_documento { get; set; }
	}
}
