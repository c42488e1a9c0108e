// Tracker.dll's internal classes (EventTracker, SmartlinkNode ...) are opened to its tests.
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tracker.Tests")]
