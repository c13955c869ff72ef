namespace SWTOOLS
{
    #region Public Events and Enums
    /// <summary>
    /// enum Loglevel parameter LOGLEVEL_DEBUG has the highest value
    /// </summary>
    public enum Loglevel
    {
        /// <summary>
        /// Errors only loglevel
        /// </summary>
        Errors   = 0x00, // LOG_ERR 

        /// <summary>
        /// loglevel 1 error only mode 
        /// </summary>
        Level_1  = 0x01,
        /// <summary>
        /// loglevel 1 and 2 
        /// </summary>
        Level_2  = 0x02,
        /// <summary>
        /// loglevel 1,2 and 3
        /// </summary>
        Level_3  = 0x04, 
        /// <summary>
        /// loglevel 1+2+3+4
        /// </summary>
        Level_4  = 0x08,
        /// <summary>
        /// loglevel 1+2+3+4+5
        /// </summary>
        Level_5  = 0x10,
        /// <summary>
        /// loglevel 1+2+3+4+5+6
        /// </summary>
        Level_6  = 0x20,
        /// <summary>
        /// loglevel 1+2+3+4+5+6+7
        /// </summary>
        Level_7  = 0x40,
        /// <summary>
        /// loglevel 1-8 debug messages -> individual ASCII output highest loglevel
        /// </summary>
        Debug    = 0x80
    };
    /// <summary>
    /// Two simple options Time-Since-Epoch, Time-Date or combinations with ms
    /// </summary>
    public enum TimeMode
    {
        /// <summary>
        /// Since boot-up (since start)
        /// </summary>
        Time_ms,
        /// <summary>
        /// Accurate to seconds
        /// </summary>
        Time_s,
        /// <summary>
        /// Local time and date accurate to seconds (yyyy - mm - dd hh:mm:ss)
        /// </summary>
        Time_Date_s,
        /// <summary>
        /// Local time and date accurate to ms (yyyy - mm - dd hh:mm:ss.mmm)
        /// </summary>
        Time_Date_ms
    };
    /// <summary>
    /// Common is the first member, so it is the value 0 and the default of an unassigned
    /// DataDirMode.
    /// </summary>
    public enum DataDirMode
    {  
        Common,
        Private
    }
    #endregion
}
