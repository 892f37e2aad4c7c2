namespace OSIsoft.AF.PI
{
   /// <summary>
   /// Represents the authentication mode for the PI Server.
   /// </summary>
   [System.ComponentModel.TypeConverter( typeof( AFEnumConverter ) )]
   public enum PIAuthenticationMode
   {
      /// <summary>
      /// Represents native Windows authentication. Also known as integrated authentication.
      /// </summary>
      WindowsAuthentication = 0,

      /// <summary>
      /// Represents PI User authentication
      /// </summary>
      PIUserAuthentication
   }

}
