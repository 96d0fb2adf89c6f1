[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ELDENIA.ADK.UI.Tests")]
