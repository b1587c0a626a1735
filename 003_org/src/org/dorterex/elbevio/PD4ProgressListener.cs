using System;

namespace org.dorterex.elbevio
{
/// <summary>
/// Represent a listener object that can be engaged in monotoring the
/// ELBEVIO conpnents and events.
/// </summary>
public interface PD4ProgressListener
{
    /// <summary>
    /// Called when there is an update in the state or progress in the ELBEVIO
    /// conversion process.
    /// </summary>
    /// <param name="messageID">the type of update</param>
    /// <param name="progress">the numeric update value (perentage)</param>
    /// <param name="notes">the extended update information as text</param>
    /// <param name="msec">the time since the last update, in milliseconds</param>
    void progressUpdate(int messageID, int progress, String notes, long msec);
}
}
