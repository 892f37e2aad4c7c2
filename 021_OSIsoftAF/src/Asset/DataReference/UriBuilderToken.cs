/*
 * Pairs a URI builder token type with a short content index, which is -1 when the token is built
 * from its type alone.
 */
namespace OSIsoft.AF.Asset.DataReference
{
	internal struct UriBuilderToken
	{
		public short ContentIndex { get; private set; }
		public UriBuilderTokenType TokenType { get; private set; }

		public UriBuilderToken(short contentIndex, UriBuilderTokenType tokenType) : this(tokenType)
		{
			this.ContentIndex = contentIndex;
		}

		public UriBuilderToken(UriBuilderTokenType tokenType) : this()
		{
			this.ContentIndex = -1;
			this.TokenType = tokenType;
		}
	}
}
