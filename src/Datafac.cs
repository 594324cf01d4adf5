/*
 * Wraps an array of Facturas with one Generalidades block for the whole array.
 */
namespace belritro
{
    class Datafac
    {
        public Facturas[] facturas { get; set;}
        public Generalidades generalidades { get; set; }
    }
}
