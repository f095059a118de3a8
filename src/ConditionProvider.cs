using System;

namespace IxdaRex
{
    /// <summary>
    /// Runs an action where the scripted page's controls live (the UI thread of its host).
    /// </summary>
    public delegate void ConditionProvider(Action action);
}
