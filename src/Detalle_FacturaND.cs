/*
 * Same layout as Detalle_FacturaNC: int quantity, plus string unit price, description and total,
 * and one Impuestos_Detalle.
 */
namespace belritro
{
	class Detalle_FacturaND
	{
		public int numero_linea { get; set; }
		public int cantidad { get; set; }
		public string valor_unitario { get; set; }
		public string descripcion { get; set; }
		public Impuestos_Detalle impuestos_detalle { get; set; }
		public string valor_total_detalle { get; set; }
	}
}
