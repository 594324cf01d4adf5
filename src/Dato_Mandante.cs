/*
 * Identifies a mandante by contract number, an int identification type, an identification string
 * and a name.
 */
namespace belritro
{
	class Dato_Mandante
	{
        public string numero_contrato { get; set; }
        public int tipo_identificacion_mandante { get; set; }
        public string identificacion_mandante { get; set; }
        public string nombre_mandante { get; set; }
	}
}
