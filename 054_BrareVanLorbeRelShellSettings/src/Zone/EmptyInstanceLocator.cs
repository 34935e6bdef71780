/*
 * Stands in where no view model type is registered: it returns null, and both of its dispose
 * methods do nothing.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;

namespace BrareVan.LorbeRel.Shell.Settings.Zone
{
	internal class EmptyInstanceLocator : IInstanceLocator<object>
	{
		public static readonly IInstanceLocator<object> Instance = new EmptyInstanceLocator();

		public object GetInstance()
		{
			return null;
		}

		public void Dispose()
		{
		}

		public void DisposeInstance()
		{
		}
	}
}
