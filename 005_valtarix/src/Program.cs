/*
 * Hands a single Service instance to the service control manager.
 */
using System.ServiceProcess;

namespace valtarix
{
	static class Program
	{
		static void Main()
		{
			ServiceBase[] ServicesToRun;
			ServicesToRun = new ServiceBase[]
			{
				new Service()
			};
			ServiceBase.Run(ServicesToRun);
		}
	}
}
