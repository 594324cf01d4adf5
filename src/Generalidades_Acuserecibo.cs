/*
 * Holds an Integrador, an int tipo_ambiente_dian code and an identificador_transmision string.
 */
namespace belritro
{
    class Generalidades_Acuserecibo
    {
       
        public Integrador integrador { get; set; }
        public int tipo_ambiente_dian { get; set; }
        public string identificador_transmision { get; set; }

    }
}
