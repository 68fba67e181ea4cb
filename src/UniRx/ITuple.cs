/*
 * Declares the internal tuple interface of UniRx, exposing only ToString.
 */
using UniRx;

namespace UniRx
{
    internal interface ITuple
    {
        string ToString();
    }
}
