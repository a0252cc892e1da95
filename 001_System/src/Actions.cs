/*
 * Delegates like Action that take their single argument by out or by ref.
 */
namespace System
{
    public delegate void ActionOut<T>(out T param);
    public delegate void ActionRef<T>(ref T param);
}
