/*
 * Holds a single boolean flag named Class, with no other state.
 */
namespace ADMS14
{
    public class Mag
    {
        public bool Class { get; set; }
    }
}
