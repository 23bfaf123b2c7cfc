<%@ WebService Language="C#" CodeBehind="What3WordsService.asmx.cs" Class="Talbenor.WML.What3Words.What3WordsService.What3WordsService" %>
