/*
 * Reads a simple tag format one line at a time, expecting one tag on each non-empty line.
 * Tokenizer splits a line into punctuation, names and quoted values. Node consumes those tokens
 * into a name, a closing flag and attributes. XmlFormat hands out lines in order and checks tag
 * names; reading only moves forward, so callers must request nodes in document order.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;


public class XmlFormat
{
	public class Tokenizer
	{
		private readonly string m_input;
		private int m_index;
		public Tokenizer( string input )
		{
			m_input = input;
		}

		/// <summary>
		/// 1トークン分の文字列を取り出します。
		/// 1トークンは空になるまでは、文字列を返し、空になると""を返します。
		/// </summary>
		/// <returns></returns>
		public string Pop()
		{
			SkipWhiteSpace();
			if( !HasNext ){ return string.Empty; }
			
			char c = GetNext();
			switch ( c )
			{
				case '<':
				if( ExpectNext('/') ){ return "</"; }
				else { return "<"; }
				case '/':
				if( ExpectNext('>') ){ return "/>"; }
				else { return "/"; }
				case '=':
				return "=";
				case '"':
				return ReadUntilNextQuotation();
				
				// A '>' also arrives here; ReadName stops at the next '<', '=', '>', '/' or blank,
				// so a tag-ending '>' comes back as ">".
				default:
				return ReadName( c );
			}
		}

		bool HasNext{ get { return m_input.Length > m_index; } }

		private bool ExpectNext( char expected )
		{
			if( HasNext && PeekNext() == expected )
			{
				++m_index;
				return true;
			}
			return false;
		}
		
		char GetNext()
		{
			return m_input[m_index++];
		}
		
		char PeekNext()
		{
			return m_input[m_index];
		}
		
		string ReadName( char c )
		{
			var sb = new StringBuilder();
			sb.Append( c );
			
			while( HasNext )
			{
				if( IsName( PeekNext() ) ){ sb.Append( GetNext() ); }
				else{ break; }
			}
			
			return sb.ToString();
		}
		
		string ReadUntilNextQuotation()
		{
			var sb = new StringBuilder();
			while( HasNext )
			{
				var peek = GetNext();
				if( peek == '"' ){ return sb.ToString(); }
				sb.Append( peek );
			}
			// An unterminated quote yields an empty value.
			return string.Empty;
		}
		
		void SkipWhiteSpace()
		{
			while( HasNext )
			{
				var next = PeekNext();
				if( next == ' ' || next == '\t' ){ ++m_index; }
				else{ break; }
			}
		}
		
		bool IsName( char c )
		{
			switch( c )
			{
				case '<': case '=': case '>': case '\t': case ' ': case '/':
				return false;
				default:
				return true;
			}
		}
	}

	/// <summary>
	/// For &lt;item id="3"/&gt; the tokens are "&lt;", "item", "id", "=", "3" and "/&gt;", giving
	/// Name item, one attribute and IsClosing true; self-closing tags therefore count as closing.
	/// </summary>
	public class Node
	{
		readonly string m_name;
		readonly bool m_isClosing;
		readonly Dictionary< string, string > m_attributes = new Dictionary<string, string>();

		public Node( string input )
		{
			var tokenizer = new Tokenizer( input );
			
			var token = tokenizer.Pop();
			if( token == "</" ) { m_isClosing = true; }
			
			m_name = tokenizer.Pop();

			while( true )
			{
				token = tokenizer.Pop();
				if( token == ">" ){ break; }
				else if( token == "/>" )
				{
					m_isClosing = true;
					break;
				}
				
				// Discards the "=" between an attribute name and its value without checking it.
				tokenizer.Pop();
				
				var attribute = tokenizer.Pop();
				
				m_attributes.Add( token, attribute );
			}
		}
		
		public string Name { get { return m_name; } }
		public bool IsClosing { get { return m_isClosing; } }
		/// <summary>
		/// A missing attribute makes the dictionary throw KeyNotFoundException.
		/// </summary>
		public string this[ string attributeName ] { get { return m_attributes[ attributeName ]; } }
	}

	readonly string[] m_lines;
	int m_lineIndex = 0;

	public XmlFormat( string input )
	{
		// Splitting on both \r and \n with empty entries removed skips blank lines and CRLF pairs.
		m_lines = input.Split( new char[]{ '\n','\r' }, StringSplitOptions.RemoveEmptyEntries );
	}

	public XmlFormat( Stream stream )
	{
		var br = new BinaryReader( stream );
		var bytes = br.ReadBytes( (int)stream.Length );
		// Decodes the whole stream as UTF-8 and strips a leading byte order mark so it does not
		// reach the first tag's tokens.
		var text = Encoding.UTF8.GetString( bytes ).TrimStart( '\uFEFF' );
		m_lines = text.Split( new char[]{ '\n','\r' }, StringSplitOptions.RemoveEmptyEntries );
	}

	public Node ReadNode()
	{
		// Reading past the last line throws from the array index.
		return new Node( m_lines[ m_lineIndex++ ] );
	}

	public Node ReadNode( string nodeName )
	{
		var node = ReadNode ();
		if( node.Name != nodeName )
		{
			// m_lineIndex has already advanced, so the reported number is the 1-based count among
			// non-empty lines, not the line in the file.
			var errorMessage = string.Format( "Unexpected Node Name. Expected: {0}, Actual: {1}. Line Number: {2}", nodeName, node.Name, m_lineIndex );
			throw new Exception( errorMessage );
		}

		return node;
	}

	public Node CloseNode( string nodeName )
	{
		var node = ReadNode();
		if( node.Name != nodeName )
		{
			var errorMessage = string.Format( "Unexpected Node Name. Expected: {0}, Actual: {1}. Line Number: {2}", nodeName, node.Name, m_lineIndex );
			throw new Exception( errorMessage );
		}

		if( !node.IsClosing )
		{
			var errorMessage = string.Format( "{0} expected to closed. Line Number: {1}", nodeName, m_lineIndex );
			throw new Exception( errorMessage );
		}

		return node;
	}
}
