/*
 * Exercises the FTools input filters, fixed-width integer codecs, system-ID packing, interval
 * timestamps and lookup texts, using known inputs and outputs. Only the interval check reads the
 * clock, so it asserts a window instead of an exact value.
 */
using System;
using System.Globalization;
using SWTOOLS;
using TalriTra;
using Xunit;

namespace Tests.TalriTra
{
    public class FToolsTests
    {
        [Fact]
        public void Input_filters_find_the_first_character_not_allowed()
        {
            // The separator comes from the current culture so the float filter passes under any
            // locale.
            string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            Assert.False(FTools.EnthältNichtErlaubtesZeichen("-12" + sep + "5", FTools.Get_ErlaubteZeichenFloat()));
            Assert.True(FTools.EnthältNichtErlaubtesZeichen("-12", FTools.Get_ErlaubteZeichenPositiveFloat()));
            // '-' is not an allowed character and sits at index 0; in Kanal#1 the '#' sits at
            // index 5.
            Assert.Equal(0, FTools.GetPosVonErstemNichtErlaubtemZeichen("-1", FTools.Get_ErlaubteZeichenUInt()));
            Assert.Equal(5, FTools.GetPosVonErstemNichtErlaubtemZeichen("Kanal#1", FTools.Get_ErlaubteZeichenInKanalName()));
            // -1 means every character is allowed, including the 0x prefix.
            Assert.Equal(-1, FTools.GetPosVonErstemNichtErlaubtemZeichen("0x1F", FTools.Get_ErlaubteZeichenHexInt()));
        }

        [Fact]
        public void Integer_codecs_system_ids_and_next_interval()
        {
            // -2 in 40 bits is big-endian two's complement: four 0xFF bytes followed by 0xFE.
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFE }, FTools.Int64ToInt40(-2));
            Assert.Equal(-2L, FTools.Int40ToInt64(FTools.Int64ToInt40(-2)));
            Assert.Equal(-5L, FTools.Int48ToInt64(FTools.Int64ToInt48(-5)));
            Assert.Equal(0x123456789AL, FTools.EML48ToInt64(FTools.Int64ToEML48(0x123456789A)));
            // 0x8000000000 has bit 39 set, so read as a signed 40-bit value it is -2^39 =
            // -549755813888.
            Assert.Equal(-549755813888L, FTools.Int64KorrInt40(0x8000000000));

            // DS goes into the top byte, GR into the next byte and DP into the low 16 bits, so 1,
            // 2, 3 gives 0x01020003.
            Assert.Equal(0x01020003u, FTools.SetSysId(1, 2, 3));
            FTools.GetIDsFromSysID(0x01020003, out byte ds, out byte gr, out ushort dp);
            Assert.Equal((1, 2, 3), (ds, gr, dp));

            uint now = swtools.TimeToTime1980(DateTime.UtcNow);
            uint next = FTools.GetTimeStampNextIntervall(100, 60);
            // The result must be after now, at most 61 seconds later, and on the grid 100 + k·60.
            Assert.True(next > now && next <= now + 61 && (next - 100) % 60 == 0);
        }

        [Fact]
        public void Type_coupler_collector_and_status_texts()
        {
            Assert.Equal("EM-AM 2108", FTools.GetGeräteTypStrFromTypNr(550));
            Assert.Equal("Modbus-IP-Gerät", FTools.GetGeräteTypStrFromTypNr(2800));
            Assert.Equal("Typisiertes Modbus-Gerät (3100)", FTools.GetGeräteTypStrFromTypNr(3100));
            Assert.Equal("M-Bus-Koppler", FTools.GetBuskopplerTypStrFromTypNr(2000));
            Assert.Equal("Virtueller Datensammler", FTools.GetDatensammlerTypStrFromTypNr(10000));
            Assert.Equal("Mittelwert", FTools.GetProcessingStr(1));
            Assert.Equal("FEHLER: Ungültiger Gleitkommawert", FTools.GetStatusStr((short)HDBEntry_Status.ERR_Invalid_Float_Value));
            // An unknown status code is reported with its number.
            Assert.Equal("FEHLER: Unbekannter Fehler 320", FTools.GetStatusStr(320));
            // An interpolated status counts as OK; an error status does not.
            Assert.True(FTools.HDBEntry_Status_OK((byte)HDBEntry_Status.INTERPOLATED_Invalid_Float_Value));
            Assert.False(FTools.HDBEntry_Status_OK((byte)HDBEntry_Status.ERR_Invalid_Float_Value));
            Assert.Equal("DS 1 / GR 2 / DP 3", FTools.GetSysIdStr(0x01020003));
        }

        [Theory]
        [InlineData(310, Geräteklasse.EMR)]
        [InlineData(2600, Geräteklasse.MODBUS)]
        [InlineData(2800, Geräteklasse.MODBUSTCP)]
        [InlineData(3025, Geräteklasse.EMPQ2200)]
        [InlineData(3100, Geräteklasse.MODBUS)]
        [InlineData(4100, Geräteklasse.EIB)]
        [InlineData(1500, Geräteklasse.UNDEFINED)]
        public void Device_class_from_type_number_takes_the_narrowest_range(int typNr, Geräteklasse expected)
        {
            // Some of these numbers fall in overlapping ranges, where the narrower class is
            // expected. 1500 matches no range and gives UNDEFINED.
            Assert.Equal(expected, FTools.GetGeräteKlasseFromTypNr((ushort)typNr));
        }
    }
}
