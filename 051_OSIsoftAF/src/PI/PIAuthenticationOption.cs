namespace OSIsoft.AF.PI
{
   /// <summary>
   /// Contains values that represent acceptable authentication modes for connection to a PIServer.
   /// </summary>
   [System.ComponentModel.TypeConverter( typeof( AFEnumConverter ) )]
   public enum PIAuthenticationOption
   {
      /// <summary>
      /// Windows authentication.
      /// </summary>
      Windows = 1,

      /// <summary>
      /// Trust authentication.
      /// </summary>
      Trust = 2,

      /// <summary>
      /// Allows explicit credentials.
      /// </summary>
      AllowExplicit = 100
   }
}
