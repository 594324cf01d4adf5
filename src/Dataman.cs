/*
 * Wraps an array of Factmand with one Generalidades block for the whole array.
 */
namespace belritro
{
    class Dataman
    {
        public Factmand[] facturas { get; set; }
        public Generalidades generalidades { get; set; }
    }
}
