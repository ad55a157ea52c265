/*
 * Lists the names of the views the debug view controller makes available, comma-separated under a
 * heading.
 */
using System.Collections.Generic;
using System.Linq;
using Utils.Debug.Views;

public class DebugViewList : DebugViewTextBase
{
	public override string viewName => "List";

	private static IDebugViewController debugViewController => GameViews.Static.debugViewController;

	protected override string debugText
	{
		get
		{
			ICollection<string> availableViewNames = debugViewController.availableViewNames;
			return "Available View Names:\n\n" + string.Join(", ", availableViewNames.ToArray());
		}
	}
}
