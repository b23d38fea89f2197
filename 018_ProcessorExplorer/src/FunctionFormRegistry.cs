using System.Collections.Generic;

namespace ProcessorExplorer
{
	/// <summary>
	/// Function names to their argument forms, in the order they were registered.
	/// </summary>
	public class FunctionFormRegistry
	{
		List<string> names = new List<string>();
		Dictionary<string, FunctionForm> forms = new Dictionary<string, FunctionForm>();

		public void Register(FunctionForm form)
		{
			names.Add(form.GetFunctionName());
			forms[form.GetFunctionName()] = form;
		}

		/// <summary>
		/// Registers a new interpreter of every form under the form's function name.
		/// </summary>
		public void RegisterInterpreters(ProgramInterpreterRegistry interpreters)
		{
			foreach (string name in names)
				interpreters.Register(name, forms[name].NewInterpreter());
		}

		public IEnumerable<string> Names
		{
			get { return names; }
		}

		public FunctionForm this[string functionName]
		{
			get { return forms[functionName]; }
		}
	}
}
