/*
 * Plain data holder for a social share: title, messages, link and image details.
 */
using UnityEngine;
using System;


public class SocialInfoMessage
{
	public String title;
	public String message;     //facebook独有，分享到自己动态
	public String postmessage;
	public String link;
	public String linkname;
	public String imagelink;
	public String imagename;
}
