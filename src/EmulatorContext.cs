namespace IxdaRex
{
    public class EmulatorContext
	{
		private enum TokenKind
		{
			None,
			CodeStart,
			IncludeStart,
			CodeEnd,
			IncludeEnd
		}
		private enum ParseState
		{
			Text,
			Code,
			Include
		}
		private EmulatorContext.ParseState state;
		private string source;
		private EmulatorContext.TokenKind token;
		private string segment;
		private ComponentFactory factory;
		private string fileName;
		private int start;
		private int position;
		private int length;
		private int column;
		private int line;
		private ComponentDesigner designer = new ComponentDesigner();
		public EmulatorContext(ComponentFactory factory, string fileName)
		{
			this.factory = factory;
			this.fileName = fileName;
		}
		/// <summary>
		/// Parses the text into the designer, then reports the file name, source map and script
		/// through the factory's ClearTemplate event.
		/// </summary>
		public static void ReduceMethod(string fileName, string text, ComponentDesigner design, ComponentFactory resourceFactory)
		{
			EmulatorContext myTemplateEngine = new EmulatorContext(resourceFactory, fileName);
			myTemplateEngine.ClearTemplate(text, design);
			resourceFactory.ReduceMethod(fileName, design.adm, design.IncreaseActivity());
		}
		private bool Match(string marker, int count)
		{
			if (count > this.length)
			{
				return false;
			}
			int offset = this.position - count + 1;
			for (int i = 0; i < count; i++)
			{
				if (this.source[i + offset] != marker[i])
				{
					return false;
				}
			}
			this.segment = this.GetSegment(count);
			return true;
		}
		private void ReadToken()
		{
			this.token = EmulatorContext.TokenKind.None;
			EmulatorContext.ParseState current = this.state;
			if (current == EmulatorContext.ParseState.Text)
			{
				if (this.Match("/*", 2))
				{
					this.token = EmulatorContext.TokenKind.CodeStart;
					return;
				}
				if (this.Match("//", 19))
				{
					this.token = EmulatorContext.TokenKind.IncludeStart;
					return;
				}
			}
			else
			{
				if (current == EmulatorContext.ParseState.Code)
				{
					if (this.Match("*/", 2))
					{
						this.token = EmulatorContext.TokenKind.CodeEnd;
						return;
					}
				}
				else
				{
					if (current == EmulatorContext.ParseState.Include)
					{
						if (this.Match("*/", 4))
						{
							this.token = EmulatorContext.TokenKind.IncludeEnd;
						}
					}
				}
			}
		}
		/// <summary>
		/// Returns the text from start through position, less trim trailing characters.
		/// </summary>
		private string GetSegment(int trim)
		{
			int count = this.length - trim;
			return this.source.Substring(this.start, count);
		}
		private void Include(string path)
		{
			string resourceString = this.factory.GetResourceString(path);
			if (resourceString == null)
			{
				throw new AspectEventArgs("Failed to load resource " + path);
			}
			EmulatorContext.ReduceMethod(path, resourceString, this.designer, this.factory);
		}
		public void ClearTemplate(string text, ComponentDesigner design)
		{
			this.designer = design;
			this.source = text;
			int count = text.Length;
			// Maps the starting script line to the position where this scan begins.
			design.UnregisterView(design.LoadPackage(), 0, this.fileName, this.line, this.column, NodeSet.pathHandle);
			for (int i = 0; i < count; i++)
			{
				this.position = i;
				// length counts the characters since the end of the last token, including the
				// current one.
				this.length = this.position - this.start + 1;
				this.ReadToken();
				EmulatorContext.TokenKind kind = this.token;
				if (kind != EmulatorContext.TokenKind.CodeStart)
				{
					if (kind != EmulatorContext.TokenKind.IncludeStart)
					{
						if (kind != EmulatorContext.TokenKind.CodeEnd)
						{
							if (kind == EmulatorContext.TokenKind.IncludeEnd)
							{
								this.Include(this.segment);
								design.UnregisterView(design.LoadPackage(), 0, this.fileName, this.line, this.column - 1, NodeSet.pathHandle);
								this.start = i + 1;
								this.state = EmulatorContext.ParseState.Text;
							}
						}
						else
						{
							design.TestDirectory(this.segment);
							design.UnregisterView(design.LoadPackage(), 0, this.fileName, this.line, this.column, NodeSet.pathHandle);
							this.start = i + 1;
							this.state = EmulatorContext.ParseState.Text;
						}
					}
					else
					{
						design.HidePage(this.segment);
						this.start = i + 1;
						this.state = EmulatorContext.ParseState.Include;
					}
				}
				else
				{
					design.HidePage(this.segment);
					design.UnregisterView(design.LoadPackage(), 0, this.fileName, this.line, this.column + 1, NodeSet.keywordsList);
					this.start = i + 1;
					this.state = EmulatorContext.ParseState.Code;
				}
				// Line and column advance after token handling, so each mapping above uses the
				// position of the current character.
				if (text[i] == '\n')
				{
					this.line++;
					this.column = 0;
				}
				else
				{
					this.column++;
				}
			}
			// Only trailing literal text is flushed; a code block still open at the end is not
			// emitted.
			if (this.state == EmulatorContext.ParseState.Text && this.start <= this.position)
			{
				string rest = this.GetSegment(0);
				if (!string.IsNullOrEmpty(rest))
				{
					// With no script lines yet, an entry at source position 0,0 is added before
					// the literal.
					if (design.LoadPackage() == 0)
					{
						design.UnregisterView(design.LoadPackage(), 0, this.fileName, 0, 0, NodeSet.pathHandle);
					}
					design.HidePage(rest);
				}
			}
		}
	}
}
