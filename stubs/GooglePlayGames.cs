// Plain stand-in, written for this project, of the Google Play Games plug-in: GPGSIds.cs only
// names its namespace, so the namespace is all there is.
namespace GooglePlayGames.BasicApi { }
