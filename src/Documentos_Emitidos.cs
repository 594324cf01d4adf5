/*
 * Holds an int documento_obligado, an offset and a rows-per-query count, two ordering strings and
 * an Opcion_Busqueda.
 */
namespace belritro
{
	class Documentos_Emitidos
	{
		public int documento_obligado { get; set; }
		public int offset { get; set; }
		public int cantidad_filas_por_consulta { get; set; }
		public string ordenado_por { get; set; }
		public string tipo_orden { get; set; }
		public Opcion_Busqueda opcion_busqueda { get; set; }
	}
}
