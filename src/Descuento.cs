/*
 * A discount as a percentage and an amount, both kept as strings.
 */
namespace belritro
{
    class Descuento
    {
        public string porcentaje_descuento {get; set;}
	    public string valor_descuento { get; set; }
    }
}
