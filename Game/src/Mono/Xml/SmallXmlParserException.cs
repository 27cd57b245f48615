/*
 * Exception for XML parse errors that appends the position to the message, such as "msg. At
 * (3,7)", and exposes line and column.
 */
using System;

namespace Mono.Xml {
	internal class SmallXmlParserException : SystemException {
		private int line;
		private int column;

		public SmallXmlParserException (string msg, int line, int column) :
			base (String.Format ("{0}. At ({1},{2})", msg, line, column))
		{
			this.line = line;
			this.column = column;
		}

		public int Line {
			get { return this.line; }
		}

		public int Column {
			get { return this.column; }
		}
	}
}
