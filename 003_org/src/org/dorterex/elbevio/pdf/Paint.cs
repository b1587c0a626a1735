/*
 * An empty class whose only member is a parameterless constructor.
 */
namespace org.dorterex.elbevio.pdf
{
    public class Paint
    {
        public Paint()
        {
        }
    }

}
