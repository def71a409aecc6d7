<%@ Page Language="C#" %><%= DrameTec.Editor.Library.AddWordToCustom(Request.Form["_word_"], Request.Form["_dictionaries_path"] ?? "") %>
