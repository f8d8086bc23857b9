/// <summary>
/// Raised on the worker's thread with the resolved value.
/// </summary>
internal delegate void WorkerSuccess (AvatarWorker worker, string result);
