/*
 * The receiver a store backend (an InAppImplementation) is handed in SetCallbacksHandler. The game
 * names it only as that parameter type; no backend in the project calls back into it.
 */
public interface InAppsCallbacksHandler
{
}
