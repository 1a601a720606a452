/*
 * SellFlower result; GartaLioBusiApiMock sends code 0 with the sell price, or code 1.
 */
namespace GARTALIO.Entities
{
    public class XSSellResultData
    {
        public int code;
        public int id;
        public int amount;
        public string msg;
    }
}
