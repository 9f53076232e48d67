using System;
using SYTARA.Mechatronik.Functions;


namespace SYTARA.Mechatronik.Functions
{
    /// <summary>
    /// This event handler is triggered at hardware or software errors.
    /// </summary>
    /// <param name="sender">Object that triggered the event.</param>
    /// <param name="e">Arguments of the event.</param>
    public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);

    /// <summary>
    /// This event handler is triggered whenever a complete measuring pattern
    /// has been measured (a complete measuring pattern contains all pattern points,
    /// consisting of the sum of "measurements per setpoint value" * "setpoint step amount"
    /// measurements).
    /// </summary>
    /// <param name="sender">Object that triggered the event.</param>
    /// <param name="e">Arguments of the event.</param>
    public delegate void OnCompleteMeasurementsEventHandler(object sender, OnCompleteMeasurementsEventArgs e);

    /// <summary>
    /// This event handler is triggered whenever a measuring continuing is over or started
    /// or cancelled with error.
    /// </summary>
    /// <param name="sender">Object that triggered the event.</param>
    /// <param name="e">Arguments of the event.</param>
    public delegate void EventMessageEventHandler(object sender, EventMessageEventArgs e);
}
