/*
 * Carries only the int tipo_reclamo code, with no range check.
 */
namespace belritro
{
	class Encabezado_Reclamo
	{
		public int tipo_reclamo { get; set; }
	}
}
