using System;
using System.Collections.Generic;
using OpenQA.Selenium;
using OpenQA.Selenium.Edge;

class Program
{
    static void Main(string[] args)
    {
        string baseUrl = args.Length > 0 ? args[0] : "https://videosite.example";
        // The browser stays open until a key is pressed; the driver is quit when Main ends.
        using IWebDriver driver = new EdgeDriver();
        Login(driver, baseUrl);

        // Adjust the URL to navigate to the appropriate page containing the videos
        driver.Navigate().GoToUrl(baseUrl + "/?ad-s=1&type=series&genr=all&countr=all&cat=all&hasdub=off&hassub=off&hasplay=off&order=news");

        // Find all the clickable elements representing the videos
        var videos = driver.FindElements(By.ClassName("post-item"));
        // Every href is read before any navigation, because leaving the listing page makes the
        // found post-item elements stale.
        var videoUrls = new List<string>();
        foreach (var video in videos)
        {
            // Each post-item must contain an anchor; FindElement throws if one has none, ending
            // the run.
            videoUrls.Add(video.FindElement(By.TagName("a")).GetAttribute("href"));
        }

        foreach (var videoUrl in videoUrls)
        {
            // Navigate to the video's page
            driver.Navigate().GoToUrl(videoUrl);

            // Find the source button(s) on the video's page
            var sources = driver.FindElements(By.ClassName("s-item"));
            foreach (var source in sources)
            {
                var videoLinks = source.FindElements(By.TagName("a"));
            }
        }

        // Wait before closing the browser (replace this with appropriate synchronization mechanism if needed)
        Console.ReadLine();
    }


    static void Login(IWebDriver driver, string baseUrl)
    {
        driver.Navigate().GoToUrl(baseUrl + "/sign-in");

        var usernameField = driver.FindElement(By.Name("username"));
        var passwordField = driver.FindElement(By.Name("password"));
        // The sign-in button is located by its absolute position in the page layout, so any change
        // to that markup makes this lookup throw.
        var signInButton = driver.FindElement(By.XPath("//*[@id=\"top\"]/div[2]/div[1]/div/form/div[4]/button"));


        // Clearing first keeps any prefilled text from being joined to the typed value.
        usernameField.Clear();
        usernameField.SendKeys("user@example.com"); // Replace with your username

        passwordField.Clear();
        passwordField.SendKeys("YOUR_PASSWORD"); // Replace with your password

        signInButton.Click();
    }
}
