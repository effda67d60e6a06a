<%@ WebHandler Language="C#" Class="AjaxList" %>
