/*
 * Wraps an IOState so a grid cell can show it as a resource text from Alarm_Monitor_Res and sort
 * by it. StatusImageSourceConverter turns the same wrapped state into an icon for one-way
 * bindings. Sorting follows the enum's underlying values, and any input the converter cannot read
 * becomes a warning image.
 */
using System;
using System.Globalization;
using System.Windows.Media.Imaging;

namespace EMPQ_Control.Monitor
{
    /// <summary>
    /// Repräsentiert einen Status im Grid
    /// </summary>
    public class IOStateEntry : IComparable
    {
        public IOState IOState { get; set; }

        public IOStateEntry(IOState IOState)
        {
            this.IOState = IOState;
        }

        public override string ToString()
        {
            switch (this.IOState)
            {
                case IOState.AKTIV:
                    return Alarm_Monitor_Res.State_AKTIV;

                case IOState.INAKTIV:
                    return Alarm_Monitor_Res.State_INAKTIV;

                case IOState.ERROR:
                    return Alarm_Monitor_Res.State_ERROR;

                case IOState.UNKNOWN:
                    return Alarm_Monitor_Res.State_UNKNOWN;

                default:
                    // Values outside the four named states show as empty text.
                    return string.Empty;
            }

        }

        /// <summary>
        /// Compare Routine ist für die Sortierung notwendig
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            // The argument must be an IOStateEntry; a null or other object leaves B null, and the
            // next line then throws.
            IOStateEntry B = obj as IOStateEntry;

            // Enum CompareTo orders by underlying numeric value, so an ascending sort lists states
            // in that numeric order.
            return this.IOState.CompareTo(B.IOState);
        }
    }


    public class StatusImageSourceConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try 
            {
                // A value that is null or not an IOStateEntry throws here and lands in the catch,
                // so bad input yields the warning image.
                IOStateEntry E = (IOStateEntry)value;
                return GetImageFromIOState(E.IOState);
            }
            catch (Exception)
            {
                return new BitmapImage(new Uri("Images/warning.png", UriKind.Relative));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The binding only runs from state to image; a reverse conversion always throws.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Methode zum Setzen der Source
        /// </summary>
        /// <param name="State"></param>
        /// <returns></returns>
        public static BitmapImage GetImageFromIOState(IOState State)
        {
            switch (State)
            {
                case  IOState.AKTIV:
                    return new BitmapImage(new Uri("../Images/warning.png", UriKind.Relative));

                case IOState.INAKTIV:
                    return new BitmapImage(new Uri("../Images/check.png", UriKind.Relative));


                case IOState.ERROR:
                    return new BitmapImage(new Uri("../Images/error.png", UriKind.Relative));

                case IOState.UNKNOWN:
                    return new BitmapImage(new Uri("../Images/unknown.png", UriKind.Relative));


                default:
                    // An IOState outside the handled cases gets an empty image with no source.
                    return new BitmapImage();
            }
        }
    }
}
