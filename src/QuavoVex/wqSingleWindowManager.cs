/*
 * A scene-local singleton that lets code reach one wqWindowManager through its static instance.
 */
namespace QuavoVex
{
	public class wqSingleWindowManager : wqLocalSingletonBehaviour<wqSingleWindowManager>
	{
		public wqWindowManager wndManager;
	}
}
