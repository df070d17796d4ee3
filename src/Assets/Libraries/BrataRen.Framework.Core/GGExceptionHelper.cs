using System;

namespace BrataRen.Framework.Core
{
	public static class GGExceptionHelper
	{
		/// <summary>
		/// Creates the exception for a framework error code, raised by the given type about the given names.
		/// </summary>
		public static Exception CreateException (int i_errorCode, Type i_source, string[] i_arguments)
		{
			return new Exception (string.Format ("[{0}] Error {1}: {2}", i_source.Name, i_errorCode, string.Join (", ", i_arguments)));
		}
	}
}
