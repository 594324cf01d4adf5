/*
 * Wraps an array of evento_acuse_recibo with one Generalidades_Acuserecibo block.
 */
namespace belritro
{
    class acuse_recibo
    {
        public evento_acuse_recibo[] evento { get; set; }
        public Generalidades_Acuserecibo generalidades { get; set; }
    }
}
