namespace BrataRen.Framework.Context
{
	/// <summary>
	/// Fills the Context, one named context at a time: Create().BeginContext(name).PutData(key, value)...EndContext().
	/// </summary>
	public class ContextBuilder
	{
		private string contextName;

		private ContextBuilder ()
		{
		}

		public static ContextBuilder Create ()
		{
			return new ContextBuilder ();
		}

		public ContextBuilder BeginContext (string i_contextName)
		{
			contextName = i_contextName;
			return this;
		}

		public ContextBuilder PutData (string i_key, object i_value, bool i_overwrite = true)
		{
			Context.GetInstance ().PutData (contextName, i_key, i_value, i_overwrite);
			return this;
		}

		public ContextBuilder EndContext ()
		{
			contextName = null;
			return this;
		}
	}
}
