/*
 * A global singleton holding one project switch, whether trophies are enabled, which is on unless
 * changed.
 */
using Utils;

namespace QuavoVex
{
	public class ProjectSettings : wqGlobalSingletonBehaviour<ProjectSettings>
	{
		public bool isTrophiesEnabled = true;
	}
}
