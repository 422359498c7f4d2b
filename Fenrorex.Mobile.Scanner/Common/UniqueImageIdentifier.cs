namespace Fenrorex.Mobile.Scanner.Common
{
	/// <summary>
	/// Klasa implementuje interface IUniqueImageIdentifier, który określa unikatowy klucz zdjęcia zapisanego w lokalnej bazie danych.
	/// </summary>
	public class UniqueImageIdentifier : IUniqueImageIdentifier
	{
		/// <summary>
		/// Numer ID zamówienia
		/// </summary>
		public string OrderId
		{ get; set; }

		/// <summary>
		/// Numer ID zdjęcia zamówienia
		/// </summary>
		public int ImageId
		{ get; set; }

		public override string ToString()
		{
			// The key puts the image number first, so ImageId 3 with OrderId "A7" gives "3-A7".
			return $"{ImageId}-{OrderId}";
		}
	}
}
