/*
 * Module<T> implements this lifecycle; its Load times OnLoad for LoadTime.
 */
namespace Cyrivan.ModuleNs
{
	public interface IAsyncLoad
	{
		float LoadTime();

		void Load();
	}
	public interface IModule : IAsyncLoad
	{
		void Init();

		void CustomEvent(object param);

		void Terminate();

		void Release();
	}
}
