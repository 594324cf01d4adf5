/*
 * One charge or discount entry: es_descuento tells which, while percentage, base and amount stay
 * strings.
 */
namespace belritro
{
	public class Cargo_Descuento
	{
		public bool es_descuento { get; set; }                   
        public string porcentaje_cargo_descuento { get; set; } 
        public string valor_base_cargo_descuento { get; set; } 
        public string valor_cargo_descuento { get; set; }
	}
}
