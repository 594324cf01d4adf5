/*
 * Classification codes for a good or service: an int group code, the rest as strings.
 */
namespace belritro
{
	public class Codificacion_Estandar
	{
		public int cod_grupo_bien_servicio { get; set; }                 
        public string nombre_grupo_bien_servicio { get; set; } 
        public string cod_segmento_bien_servicio { get; set; } 
        public string cod_bien_servicio { get; set; }
	}
}
