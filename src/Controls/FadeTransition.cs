/*
 * Cross-fades between UserControl pages shown one at a time in PART_ContentPresenter, chosen by
 * their index in the order AddPage received them. ShowPage starts a 500 ms fade-out of the
 * presenter. When that storyboard completes, the content is cleared and ShowPage runs again to
 * place the page held in FCurrentPage. That page's Loaded event then starts a 250 ms fade-in. Both
 * storyboards are only built in control_Loaded, so a page switch before the control has loaded has
 * no storyboard to run.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Controls;

namespace melnolin.Wpf.Controls
{
  public partial class FadeTransition : UserControl
  {
    List<UserControl> FPageList = new List<UserControl>();
    /// <summary>
    /// Index of the page to show next, written before the fade-out starts and read back in
    /// fadeOut_Completed. It stays 0 until the first switch, which matches the initial ShowPage(0).
    /// </summary>
    int FCurrentPage;

    // 各アニメーション
    Storyboard FFadeInAnimation;
    Storyboard FFadeOutAnimation;

    public FadeTransition()
    {
      InitializeComponent();
    }

    // ロード完了
    private void control_Loaded(object sender, RoutedEventArgs e)
    {
      // Fade In の作成
      FFadeInAnimation = new Storyboard();

      DoubleAnimation _animation = new DoubleAnimation();
      _animation.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 250));
      _animation.From = 0.0;
      _animation.To = 1.0;
      _animation.DecelerationRatio = 0.8;
      Storyboard.SetTargetProperty(_animation, new PropertyPath("Opacity"));

      FFadeInAnimation.Children.Add(_animation);

      // Fade Out
      FFadeOutAnimation = new Storyboard();
      DoubleAnimation _animation2 = new DoubleAnimation();
      _animation2.Duration = new Duration(new TimeSpan(0, 0, 0, 0, 500));
      _animation2.From = 1.0;
      _animation2.To = 0.0;
      _animation2.DecelerationRatio = 0.8;
      Storyboard.SetTargetProperty(_animation2, new PropertyPath("Opacity"));

      FFadeOutAnimation.Children.Add(_animation2);

      ShowPage(0);
    }

    // ページの追加
    public void AddPage(UserControl page)
    {
      FPageList.Add(page);
    }

    // ページを表示する
    public void ShowPage(int page)
    {
      if (FPageList.Count < 1)
        return;

      // 初回なら、そのまま表示
      if (PART_ContentPresenter.Content == null)
      {
        // An index outside the list throws here; no range check is made.
        UserControl ctrl = FPageList[page];
        ctrl.Loaded += new RoutedEventHandler(fadeIn_Loaded);
        PART_ContentPresenter.Content = ctrl;
      }
      else
      {
        // 同じページは表示しない
        if (page == FCurrentPage)
          return;

        UserControl ctrl = PART_ContentPresenter.Content as UserControl;
        if (ctrl != null)
        {
          // アニメーション用
          ctrl.Loaded -= new RoutedEventHandler(fadeIn_Loaded);

          UnloadPage(ctrl);

          // The new page is only recorded here; fadeOut_Completed places it once the fade-out
          // ends.
          FCurrentPage = page;
        }
      }
    }

    // アンロード
    private void UnloadPage(UserControl page)
    {
      if (FPageList.Count < 1)
        return;

      // Subscribed once, so one fade out shows the next page once.
      FFadeOutAnimation.Completed -= new EventHandler(fadeOut_Completed);
      FFadeOutAnimation.Completed += new EventHandler(fadeOut_Completed);
      // The animation has no target of its own, so Begin animates the Opacity of the presenter
      // passed in, fading the whole content area.
      FFadeOutAnimation.Begin(PART_ContentPresenter);
    }

    // アニメーション
    void fadeIn_Loaded(object sender, RoutedEventArgs e)
    {
      FFadeInAnimation.Begin(PART_ContentPresenter);
    }

    // フェードアウト完了
    void fadeOut_Completed(object sender, EventArgs e)
    {
      // アンロード
      PART_ContentPresenter.Content = null;

      // 切り替え先を表示
      ShowPage(FCurrentPage);
    }
  }
}
