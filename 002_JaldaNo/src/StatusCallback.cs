/// <param name="start">Start or Stop</param>
/// <param name="filePath">File Path</param>
public delegate void StatusCallback(bool start, string filePath);
