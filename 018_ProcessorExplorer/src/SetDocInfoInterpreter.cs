using System;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows;
using TORMENEX.easyPDF.PDFProcessor;

namespace ProcessorExplorer
{
	// Interpreter
	class SetDocInfoInterpreter : IProgramInterpreter
	{
		public SetDocInfoInterpreter()
		{
		}

		// Validate protected (aka not negotiable) stream items (return false if we can't proceed)
		public bool Validate(FuncReadStream stream, ref bool hardcodedFilenamesPresent)
		{
			// This step uses no files, so nothing can stop it from running and the stream is not
			// read.
			return true;
		}

		// Generate source code

        public String GenerateCode(FuncReadStream stream, ICodeGenerator code, ref bool pageCountKnown)
		{
			// The reads follow the saved order: title, author, subject, keywords, creator, then the
			// XMP flag. Run reads in the same order.
			String title = stream.ReadString();
			String author = stream.ReadString();
			String subject = stream.ReadString();
			String keywords = stream.ReadString();
			String creator = stream.ReadString();
			bool fXMP = stream.ReadBool();

			// The XMP flag only picks which method is called. Both methods take the same five
			// strings.
			code.Call("handle", fXMP ? "SetDocumentInfoXMP" : "SetDocumentInfo");
			code.ArgString(title);
			code.ArgString(author);
			code.ArgString(subject);
			code.ArgString(keywords);
			code.ArgString(creator);

			code.End();

			return code.ToString();
		}

		// Run the program
		public void Run(FuncReadStream stream, PDFProcessorHandle handle)
		{
			String title = stream.ReadString();
			String author = stream.ReadString();
			String subject = stream.ReadString();
			String keywords = stream.ReadString();
			String creator = stream.ReadString();
			bool fXMP = stream.ReadBool();

			if (fXMP)
				handle.SetDocumentInfoXMP(title, author, subject, keywords, creator);
			else
				handle.SetDocumentInfo(title, author, subject, keywords, creator);
		}
	}
}
