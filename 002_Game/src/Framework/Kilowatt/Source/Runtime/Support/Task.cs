namespace KiloWatt.Runtime.Support
{
    public class Task
	{
	}
}
