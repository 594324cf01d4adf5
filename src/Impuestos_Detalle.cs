/*
 * Per-line tax: an int codigo_impuesto with percentage, base and amount kept as strings.
 */
namespace belritro
{
	public class Impuestos_Detalle
	{
		public int codigo_impuesto { get; set; }                 
        public string porcentaje_impuesto { get; set; } 
        public string valor_base_impuesto { get; set; } 
        public string valor_impuesto { get; set; }
	}
}
