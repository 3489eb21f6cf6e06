/*
 * Names trend and journal view variants by GUID strings. Because these are const fields, their
 * values are copied into every compiled caller, so changing one means rebuilding the code that
 * uses it.
 */
namespace SelbeLia.Trend
{
    public class TrendViews
    {
        public const string Base = "7B94642C-D108-4666-ACFD-EA1B54758C71";
        public const string InternetClient = "B272D5B4-7739-463A-8D3F-7E909A7A3AB6";
        public const string JournalBase = "D32E037B-1237-4F86-9A58-206ED979FE92";
        public const string JournalMinimal = "9E720E6A-5823-48B2-8EC3-DFC912E71761";
        public const string JournalAdvanced = "217D837C-6450-49B0-BAC2-E9674D51DA0C";
        public const string Minimal = "5BCF8D84-20D2-4599-91DD-FFA21A41B371";
        public const string Advanced = "B19A08E4-B65A-4394-BCEA-52CDC32EBC35";
        public const string OnlyValues = "6F665323-E320-477B-94A3-440010AF0943";
        public const string OnlyGraphs = "946A6F66-2A8B-4876-AEC0-C67282A07290";
        public const string OnlyMessages = "837173C0-ADF4-4866-B7DF-F5755D28190E";
        public const string ReadOnly = "383AF3DD-A0F9-4CD9-9230-C1C1DBDD9100";
    }
}
