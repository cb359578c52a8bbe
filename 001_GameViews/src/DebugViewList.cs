/*
 * A debug text view named "List" that shows, comma-separated, every view name the shared debug
 * view controller reports.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using static Utils.Debug.Views;

public class DebugViewList : DebugViewTextBase {
	public DebugViewList() : base() {
	}

	public override string viewName {
		get {
			return "List";
		}
	}

	protected override String debugText {
		get {
			// Names are read on each access, so newly available views appear.
			return "Available View Names:\n\n" +
				String.Join( ", ", debugViewController.availableViewNames.ToArray() );
		}
	}
	
	private static IDebugViewController debugViewController {
		get {
			return GameViews.Static.debugViewController;
		}
	}
}
