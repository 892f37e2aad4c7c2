namespace OSIsoft.AF.Analysis
{
	using OSIsoft.AF;
	using OSIsoft.AF.Asset;
	using OSIsoft.AF.PI;
	using System;
    
    /// <summary>
    /// Encapsulates variable mapping details
    /// </summary>
    public sealed class AFVariableMappingData
    {
		/// <summary>
		/// Paths containing wildcard or bracket characters are not looked up by path during
		/// resolution.
		/// </summary>
		private static readonly char[] BlockedChars = new char[] {'*', '?', '[', ']' };

		private readonly String _path;
		private readonly Guid _id;

		// ReSharper disable once UnusedMember.Local
		private AFVariableMappingData() // prevent the default constructor
		{
		}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="xpath">The xpath for the variable to be mapped</param>
        public AFVariableMappingData(String xpath)
        {
            if (xpath == null)
                throw new ArgumentNullException("xpath");

            _path = xpath;
        }

		internal AFVariableMappingData(String xpath, Guid id)
		{
			if (xpath == null)
				throw new ArgumentNullException("xpath");

			_path = xpath;
			_id = id;
		}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="attribute">An attribute to generate an xpath from for the variable.</param>
        public AFVariableMappingData( AFAttribute attribute )
        {
			if (attribute == null)
				throw new ArgumentNullException("attribute");

            _path = attribute.GetPath();
			_id = attribute.ID;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="attributeTemplate">An attribute template to generate a template xpath from for the variable.</param>
        public AFVariableMappingData( AFAttributeTemplate attributeTemplate )
        {
			if (attributeTemplate == null)
				throw new ArgumentNullException("attributeTemplate");

			_path = attributeTemplate.GetPath(attributeTemplate.ElementTemplate);
			_id = attributeTemplate.ID;
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="attribute">An attribute to generate an xpath from for the variable input</param>
        /// <param name="target">The attribute's target</param>
        public AFVariableMappingData(AFAttribute attribute, AFObject target)
        {
			if (attribute == null)
				throw new ArgumentNullException("attribute");

			_path = attribute.GetPath(target);
            _id = attribute.ID;
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="piPoint">The PI Point to use for the variable input</param>
        public AFVariableMappingData( PIPoint piPoint )
        : this(piPoint, false)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="piPoint">The PI Point to use for the variable map</param>
        /// <param name="mapRelative">True if the mapping should be relative (if possible). False to use union path.</param>
        public AFVariableMappingData(PIPoint piPoint, bool mapRelative)
        {
			if (piPoint == null)
				throw new ArgumentNullException("piPoint");

			// A relative mapping stores only the point name and a non-relative one its full path;
			// neither stores an ID, so MappedID stays Guid.Empty.
			_path = mapRelative ? piPoint.Name : piPoint.GetPath();
        }
        

		/// <summary>
		/// Gets the mapped path. 
		/// </summary>
		/// <remarks>The mapped path may be returned as <see cref="String.Empty" /> if no mapped path is setup.</remarks>
		public String MappedPath
		{
			get
			{
				return _path;
			}
		}

		/// <summary>
		/// Gets the ID of the mapped object. 
		/// <para>
		/// The ID may be returned as <see cref="Guid.Empty" /> if the mapping was created without an ID.
		/// </para>
		/// </summary>
		public Guid MappedID
		{
			get
			{
				return _id;
			}
		}

        /// <summary>
        /// Returns the mapping with standard xpath encoding
        /// </summary>
        /// <returns>A string mapping the variable</returns>
        public override string ToString()
        {
            return _path;
        }

		internal AFVariableMappingData ResolvedData(AFObject target)
		{
			AFObject attributeOrTemplate = null;
			String notParsed;

			// Resolving by ID is tried first, only for element or element-template targets; a
			// Guid.Empty ID is passed through unchanged.
			if (target is AFBaseElement || target is AFElementTemplate)
			{
				attributeOrTemplate = AFVariableResolver.FindAttributeOrTemplate(target, this.MappedID) as AFObject;

				if (attributeOrTemplate != null)
				{
					AFAttributeTemplate attributeTemplateOrig = attributeOrTemplate as AFAttributeTemplate;

					return new AFVariableMappingData(
									  attributeOrTemplate.GetPath(AFEncodeType.Name, attributeTemplateOrig?.ElementTemplate ?? (target as AFObject)),
									  attributeOrTemplate.ID);
				}
			}

			notParsed = String.Empty;

			// Falls back to resolving by path when the ID lookup is not possible or finds nothing.
			if (AFObject.ValidateName(this.MappedPath, BlockedChars, out notParsed))
			{
				attributeOrTemplate = AFVariableResolver.FindAttributeOrTemplate(this.MappedPath, target as AFObject, AFExcludedOption.UseGlobalSetting) as AFObject;

				if (attributeOrTemplate is AFAttributeTemplate)
				{
					return new AFVariableMappingData(
											attributeOrTemplate.GetPath((attributeOrTemplate as AFAttributeTemplate).ElementTemplate),
											attributeOrTemplate.ID);
				}
				else
				{
					if (attributeOrTemplate is AFAttribute)
					{
						return new AFVariableMappingData(attributeOrTemplate.GetPath(AFEncodeType.Name, target),
						                                 attributeOrTemplate.ID);
					}
				}
			}

			// When nothing resolves, the path is kept but the ID is dropped, so a later refresh
			// can only match by path.
			return new AFVariableMappingData(this.MappedPath);
		}

	}
}
