/*
 * A global lock counter: clicks are allowed only at zero or below, so each Lock needs a matching
 * Unlock.
 */
namespace App
{
    public static class ClickLocker
    {
        private static int _counter;

        public static void Lock()
        {
            _counter++;
        }
        
        public static void Unlock()
        {
            _counter--;
        }

        public static bool CanClick()
        {
            return _counter <= 0;
        }
    }
}
