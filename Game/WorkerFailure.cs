using System;

/// <summary>
/// Raised on the worker's thread when resolving failed.
/// </summary>
internal delegate void WorkerFailure (AvatarWorker worker, Exception cause);
