/*
 * Holds two strings, a cufe and an entorno, with no validation.
 */
namespace belritro
{
	class Historico_Eventos
	{
		public string cufe { get; set; }
		public string entorno { get; set; }
	}
}
