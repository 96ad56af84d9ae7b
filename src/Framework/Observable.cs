namespace Core {
    /// <summary>
    /// A model whose SetChanged tells the view that shows it.
    /// </summary>
    public class Observable {
        public System.Action CHANGED;

        public void SetChanged() => CHANGED.SafeInvoke();
    }
}
