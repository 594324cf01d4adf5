/*
 * One invoice line with an int quantity, string prices and total, one Descuento and one
 * Impuestos_Detalle.
 */
namespace belritro
{
	class Detalle_Factura
	{
		public int numero_linea { get; set; }
	    public int cantidad { get; set; }
        public string valor_unitario { get; set; }
        public string descripcion { get; set; }
        public Descuento descuento { get; set; }
        public Impuestos_Detalle impuestos_detalle { get; set; }
        public string valor_total_detalle { get; set; }
	}
}
