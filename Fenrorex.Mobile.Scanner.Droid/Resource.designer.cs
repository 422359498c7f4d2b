#pragma warning disable 1591

namespace Fenrorex.Mobile.Scanner.Droid {
	
	
	/// <summary>
	///  Cette classe a été générée automatiquement par Outil Xamarin.Android à partir des ressources dans 
	///   l'application. Chaque fois que vous ajoutez/supprimez/modifiez des ressources dans votre application, 
	///   vous devez regénérer cette classe.
	/// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.0.93")]
	public partial class Resource
	{
        static Resource()
        {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
	}
}
#pragma warning restore 1591
