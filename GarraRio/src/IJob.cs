/// <summary>
/// Unit of work started with Go, stoppable with Cancel, raising Finished with a bool.
/// </summary>
internal interface IJob
{
	void Go();

	void Cancel();

	event TypedEventHandler<IJob, bool> Finished;
}
