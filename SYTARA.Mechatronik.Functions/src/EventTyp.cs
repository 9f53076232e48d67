namespace SYTARA.Mechatronik.Functions
{
    /// <summary>
    /// Define the kind of event
    /// </summary>
    public enum EventTyp
    {
        /// <summary>
        /// Zero is the default for an uninitialised EventTyp, so a value nobody set reads as
        /// NoEvent rather than as a real event.
        /// </summary>
        NoEvent = 0,
        /// <summary>
        /// The module has changed. New devices are detected during device search.
        /// </summary>
        ModuleChanged = 1,
        /// <summary>
        /// A past measurement is finished.
        /// </summary>
        MeasurementComplete = 2,
        /// <summary>
        /// In an ongoing measurement run the measurements is cancelled (e.g. communication error).
        /// The measurements will no more stopped due to steady controller comparison or limit comparison.
        /// At this point the measurement run is over and it is the users responsibility to bring
        /// control if the device returns to a state in which it can be (further) operated safely.
        /// </summary>
        MeasurementCancel = 3,
        /// <summary>
        /// A measurement is started.
        /// </summary>
        MeasurementStart = 4,
        /// <summary>
        /// A module reports a result or a note (e.g. measurement data have been read).
        /// The hysteresis panel waits for Notification, the module raises Information: one event.
        /// </summary>
        Information = 5,
        Notification = Information,
        /// <summary>
        /// A message of the step response module; EVENT and Message name the same event.
        /// </summary>
        Message = 6,
        EVENT = Message,
        /// <summary>
        /// The connection to the hardware was opened or closed.
        /// </summary>
        CommunicationChanged = 7
    }
}
