// Stand-in for SGuard, the anti-cheat wrapper: CSecureVar keeps its value as it is.
namespace SGuard
{
	public class CSecureVar<T>
	{
		T m_value;

		public T Get() { return m_value; }
		public void Set(T value) { m_value = value; }
	}
}
