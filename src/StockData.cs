/*
 * Holds one row of code, name and graph text.
 */
namespace StockCode
{
    public class Stockdata
    {
        public string? Code { get; set; }
        public string? Name { get; set; }
        public string? graph { get; set; }
        /// <summary>
        /// Read-only and static, always 3.
        /// </summary>
        public static int gridType { get { return 3; } }
        
    }
}
