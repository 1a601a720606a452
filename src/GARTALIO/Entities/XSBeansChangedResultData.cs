/*
 * Balance change payload: the signed amount added and the balance that results.
 */
namespace GARTALIO.Entities
{
    public class XSBeansChangedResultData
    {
        public int addAmount;
        public int userAmount;
    }
}
