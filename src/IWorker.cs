/// <summary>
/// Contract for a unit of work started by one parameterless Execute call.
/// </summary>
internal interface IWorker
{
  void Execute();
}
