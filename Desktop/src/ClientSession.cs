public interface ClientSession {
T Resolve<T>(string name);
}
