/*
 * Carries one text change of the UpDown control: the values parsed from the previous and current
 * text, whether the current text parsed, and whether it lies between MinValue and MaxValue. A
 * value that fails to parse is NaN.
 */
using System;

namespace SW_WPF_Controls
{
    public class ValueChangedEventArgs : EventArgs
    {
        private double oldValue;
        private double newValue;
        private bool accepted;
        private bool inRange;

        public double OldValue
        {
            get { return oldValue; }
            set { oldValue = value; }
        }
        public double NewValue
        {
            get { return newValue; }
            set { newValue = value; }
        }
        public bool Accepted
        {
            get { return accepted; }
            set { accepted = value; }
        }
        public bool InRange
        {
            get { return inRange; }
            set { inRange = value; }
        }
        public ValueChangedEventArgs(double OldValue, double NewValue, bool Accepted, bool InRange)
        {
            oldValue = OldValue;
            newValue = NewValue;
            accepted = Accepted;
            inRange = InRange;
        }
    }
}
