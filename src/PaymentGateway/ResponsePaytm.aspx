<%@ Page Language="C#" AutoEventWireup="true" Inherits="PaymentGateway_ResponsePaytm" %>
