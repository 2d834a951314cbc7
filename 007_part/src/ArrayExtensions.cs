/*
 * Extends int arrays with a Sum that adds every element in one loop; RescaleFFT uses it.
 */
namespace VVVV.Nodes
{
    public static class ArrayExtensions
    {
        public static int Sum(this int[] a)
        {
            int len = a.Length;
            int sum = 0;

            for (int i = 0; i < len; i++)
            {
                sum += a[i];
            }

            return sum;
        }
    }
}
