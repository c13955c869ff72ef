/*
 * Declares MWSType with three members, Power, Power_Day and Power_Month, numbered 0 to 2.
 */
using System.Windows;
using System.Windows.Controls;

using EMMC_Controls;

namespace EMMC_Controls.Monitor_Historie
{
    public enum MWSType
    {
        Power,
        Power_Day,
        Power_Month
    }
}
