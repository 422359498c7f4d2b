/*
 * Pins down how the shared JSON converters read and write the panel's wire forms, how localised
 * text falls back when a key is missing, and how MakePage splits a sequence into pages. The Wire
 * class puts one converter on each property. A single JSON sample goes through deserialisation and
 * serialisation, and a few odd inputs check blank and keyed-object cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenrorex.Mobile.Common.Extensions;
using Fenrorex.Mobile.Common.Json;
using Fenrorex.Mobile.Common.Localize;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Fenrorex.Mobile.Scanner.Tests
{
    /// <summary>The wire forms, texts and paging of Fenrorex.Mobile.Common and Fenrorex.Mobile.Common.Mvvm that every panel call rests on.</summary>
    public class CommonRulesTests
    {
        public enum Flag { y, n }

        public class FlagConverter : EnumJsonConverter<Flag> { }

        /// <summary>
        /// Property names match the JSON keys exactly, so no naming settings are needed; the
        /// converter on each property is the one under test.
        /// </summary>
        public class Wire
        {
            [JsonConverter(typeof(FlagConverter))] public Flag? preorder { get; set; }
            [JsonConverter(typeof(DateTimeJsonConverter))] public DateTime date { get; set; }
            [JsonConverter(typeof(DateTimeJsonConverter))] public DateTime? closeDate { get; set; }
            [JsonConverter(typeof(DecimalJsonConverter))] public decimal quantity { get; set; }
            [JsonConverter(typeof(BoolJsonConverter))] public bool stock_rights { get; set; }
            [JsonConverter(typeof(ListNullableJsonConverter<int>))] public List<int> results { get; set; }
            [JsonConverter(typeof(DictionaryToListJsonConverter<int, string>))] public List<string> serial_numbers { get; set; }
            [JsonConverter(typeof(DictionaryNullableJsonConverter<string, int>))] public Dictionary<string, int> printers { get; set; }
        }

        [Fact]
        public void PanelFormsAreReadAndWritten()
        {
            // The sample mixes the forms the converters must accept: an all-zero date read as a
            // null closeDate, "12,5" with a comma read as 12.5, "y" read as true, false read as an
            // empty list, an object keyed by number read as a list of its values, and [] read as
            // an empty dictionary.
            var wire = JsonConvert.DeserializeObject<Wire>(@"{""preorder"":""n"",""date"":""2024-05-06 07:08:09"",""closeDate"":""0000-00-00 00:00:00"",
                ""quantity"":""12,5"",""stock_rights"":""y"",""results"":false,""serial_numbers"":{""3"":""SN1"",""7"":""SN2""},""printers"":[]}");

            Assert.Equal(Flag.n, wire.preorder);
            Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), wire.date);
            Assert.Null(wire.closeDate);
            Assert.Equal(12.5m, wire.quantity);
            Assert.True(wire.stock_rights);
            Assert.Empty(wire.results);
            Assert.Equal(new[] { "SN1", "SN2" }, wire.serial_numbers);
            Assert.Empty(wire.printers);

            // NullValueHandling.Ignore drops null properties such as closeDate. The written flag
            // and date keep their wire text, while quantity comes back as a JSON number, not the
            // comma string it was read from.
            var json = JObject.Parse(JsonConvert.SerializeObject(wire, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
            Assert.Equal("n", (string)json["preorder"]);
            Assert.Equal("2024-05-06 07:08:09", (string)json["date"]);
            Assert.Equal(JTokenType.Float, json["quantity"].Type);

            // The string "0" reads as false, and an empty string for the flag reads as null
            // instead of failing.
            Assert.False(JsonConvert.DeserializeObject<Wire>(@"{""stock_rights"":""0"",""preorder"":""""}").stock_rights);
            Assert.Null(JsonConvert.DeserializeObject<Wire>(@"{""preorder"":""""}").preorder);
            // An object keyed "0" and "1" is read as a list in value order, giving 4 then 5.
            Assert.Equal(new[] { 4, 5 }, JsonConvert.DeserializeObject<Wire>(@"{""results"":{""0"":4,""1"":5}}").results);
        }

        [Fact]
        public void TextFallsBackToTheDefaultThenTheKey()
        {
            // A missing key falls back to the default text and is formatted with the arguments:
            // "{0}" with 12 gives "Order 12 sent".
            Assert.Equal("Order 12 sent", Loc.ByKeyDefault("NoSuchKeyX", "Order {0} sent", 12));
            Assert.Equal("NoSuchKey", "NoSuchKey".ByKey());
            Assert.Equal("Default", "NoSuchKey".ByKeyDefault("Default"));
        }

        [Fact]
        public void LinesAreSentInPagesOfTheGivenSize()
        {
            // 250 items in pages of 100 give 100, 100 and a last page of 50, and that page starts
            // at item 200.
            var pages = Enumerable.Range(0, 250).MakePage(100).ToList();
            Assert.Equal(new[] { 100, 100, 50 }, pages.Select(x => x.Count()));
            Assert.Equal(200, pages[2].First());
        }
    }
}
