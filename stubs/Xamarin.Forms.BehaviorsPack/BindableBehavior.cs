// Stand-in for Xamarin.Forms.BehaviorsPack (not served here): base of the behaviors below.
// Xamarin.Forms gives a behavior no BindingContext, so it takes the one of the element it is attached to.
namespace Xamarin.Forms.BehaviorsPack
{
	public abstract class BindableBehavior<T> : Behavior<T> where T : BindableObject
	{
		protected T AssociatedObject { get; private set; }

		protected override void OnAttachedTo(T bindable)
		{
			base.OnAttachedTo(bindable);
			AssociatedObject = bindable;
			BindingContext = bindable.BindingContext;
			bindable.BindingContextChanged += OnAssociatedBindingContextChanged;
		}

		protected override void OnDetachingFrom(T bindable)
		{
			bindable.BindingContextChanged -= OnAssociatedBindingContextChanged;
			BindingContext = null;
			AssociatedObject = null;
			base.OnDetachingFrom(bindable);
		}

		private void OnAssociatedBindingContextChanged(object sender, System.EventArgs e)
		{
			BindingContext = AssociatedObject?.BindingContext;
		}
	}
}
