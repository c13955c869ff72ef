using System;
using DiagrammController;
using Xunit;

namespace Tests.WpfBase
{
    // Of the WPF base (004, 005, TELTATEC_WPF_Tools, the control stand-ins) only the month list of
    // the range controller runs without WPF: everything else loads PresentationCore or
    // PresentationFramework (controls, converters, and the validation rules, whose Check returns
    // System.Windows.Controls.ValidationResult), which Mono does not have.
    public class MonatEntryTests
    {
        [Theory]
        [InlineData(3, 2024, 2024, 3, 2024, 4)]
        [InlineData(12, 2023, 2023, 12, 2024, 1)]
        public void Month_entry_spans_its_month(int monat, int jahr, int vonJahr, int vonMonat, int bisJahr, int bisMonat)
        {
            MonatEntry me = new MonatEntry(monat, jahr);
            Assert.Equal(new DateTime(vonJahr, vonMonat, 1), me.Von);
            Assert.Equal(new DateTime(bisJahr, bisMonat, 1), me.Bis);
        }

        [Fact]
        public void Placeholder_says_no_month_is_chosen()
        {
            MonatEntry me = new MonatEntry(0, 0);
            Assert.Equal("Kein Monat ausgewählt", me.ToString());
            Assert.Equal(DateTime.MinValue, me.Von);
            Assert.Equal(DateTime.MaxValue, me.Bis);
        }
    }
}
