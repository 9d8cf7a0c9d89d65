<%@ WebService Language="c#" CodeBehind="NewsPublish.cs" Class="ch61.NewsPublish" %>
