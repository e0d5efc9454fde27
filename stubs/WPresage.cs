// Stand-in for the Presage ad SDK that Game calls. No ad server can be had here, so every ad
// asked for is answered as not found.
public static class WPresage {
	public interface IADHandler {
		void OnAdNotFound();
		void OnAdFound();
		void OnAdClosed();
	}

	public static void Initialize() {
	}

	public static void AdToServe(string type, IADHandler handler) {
		handler.OnAdNotFound();
	}
}
